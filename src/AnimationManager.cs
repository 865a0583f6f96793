/*
 * Drives an Animator through a list of named parameters set up in the Inspector. Start turns the
 * Animator on and binds every UnitAni to this manager, caching its clip length. Callers then find
 * an entry with GetAnimation and call Play or Stop on it. Bool parameters are set true or false.
 * Trigger parameters are fired on Play, and Stop only clears the playing flag. Non-looping clips
 * get a coroutine on this MonoBehaviour that calls Stop when the clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public Animator m_Animator;

    public List<UnitAni> LIST_ANIMATION;

    /// <summary>
    /// Linear search by Animator parameter name. It returns the first entry whose strParameter
    /// equals _id, or null when none does. A null _id throws on the Equals call.
    /// </summary>
    public UnitAni GetAnimation(string _id)
    {
        foreach(UnitAni _index in LIST_ANIMATION)
        {
            if (_id.Equals(_index.strParameter))
            {
                return _index;
            }
        }

        return null;
    }

    private void Start()
    {
        // The Animator is enabled before any entry is bound, so a Play issued right after Start
        // reaches a live Animator.
        Active(true);
        foreach (UnitAni _index in LIST_ANIMATION)
        {
            _index.Init(this);
        }
    }



    public void Active(bool _active)
    {
        m_Animator.enabled = _active;
    }

    [System.Serializable]
    public class UnitAni
    {
        public ANI_TYLE eAniTyle;
        public string strParameter;

        public AnimationClip aniClip;
        public float fLength;
        public bool bIsPlaying;

        private AnimationManager _AnimationManager;
        private Coroutine m_StopRoutine;

        /// <summary>
        /// Must run before Play or Stop, which reach the Animator through the stored manager. It
        /// also copies the clip's length into fLength, which sets the delay for the automatic stop.
        /// </summary>
        public void Init(AnimationManager _animationManager)
        {
            _AnimationManager = _animationManager;
            fLength = aniClip.length;
        }

        /// <summary>
        /// A clip that is not looping is stopped automatically its length in seconds after the last
        /// Play. A looping one stays playing until Stop is called.
        /// </summary>
        public void Play()
        {
            bIsPlaying = true;
            if (!aniClip.isLooping)
            {
                // Cancelling the pending stop before starting a new one restarts the countdown.
                // Playing a 2-second clip at t=0 and again at t=1.5 therefore stops it at t=3.5,
                // not at t=2.
                if (m_StopRoutine != null) _AnimationManager.StopCoroutine(m_StopRoutine);
                m_StopRoutine = _AnimationManager.StartCoroutine(IeStop(fLength));               
            }
            switch (eAniTyle)
            {
                case ANI_TYLE._bool:
                    _AnimationManager.m_Animator.SetBool(strParameter, true);
                    break;
                case ANI_TYLE._trigger:
                    _AnimationManager.m_Animator.SetTrigger(strParameter);
                    break;
            }
        }

        /// <summary>
        /// For a trigger entry nothing is sent to the Animator, because a trigger cannot be unset
        /// this way. Only bIsPlaying is cleared.
        /// </summary>
        public void Stop()
        {
            switch (eAniTyle)
            {
                case ANI_TYLE._bool:
                    _AnimationManager.m_Animator.SetBool(strParameter, false);
                    break;
                case ANI_TYLE._trigger:
                    break;
            }
            bIsPlaying = false;
        }

        private IEnumerator IeStop(float _time)
        {
            yield return new WaitForSeconds(_time);
            Stop();
        }
    }

    public enum ANI_TYLE
    {
        _bool,
        _trigger
    }
}
