/*
 * Briefly shows a floating label with a shield or hat icon and a "current/maximum" number, then
 * hides it. Each Show overload clears the other icon, sets its own icon's scale and text, and
 * activates the object. It restarts a 1.5-second Hide timer, so repeated calls keep the label up
 * until 1.5 seconds after the last one.
 */
using UnityEngine;

public class ItemText : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer m_sprRenderShield;

    [SerializeField]
    private SpriteRenderer m_sprRenderHat;

    [SerializeField]
    private TextMesh m_txtText;

    private GameObject _thisGameObject;

    private Transform _tranShield;

    private Transform _tranHat;

    private string strContent;

    private Vector3 vLocalScale25 = new Vector3(0.25f, 0.25f, 0.25f);

    private Vector3 vLocalScale50 = new Vector3(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Caches the GameObject and icon transforms used by both Show overloads.
    /// </summary>
    private void Awake() {
        _thisGameObject = gameObject;
        _tranShield = m_sprRenderShield.transform;
        _tranHat = m_sprRenderHat.transform;
    }

    public void Show(int _currentShield,ShieldData _shield) {
        m_sprRenderHat.sprite = null;
        m_sprRenderShield.sprite = _shield.sprIcon;
        _tranShield.localScale = vLocalScale25;
        // A current value of 3 against a base defense of 10 reads "3/10".
        strContent = _currentShield.ToString()+"/"+_shield.iConfig_BaseDefense.ToString();
        m_txtText.text = strContent;
        _thisGameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide",1.5f);
    }

    public void Show(int _currentHat, HatData _hat) {
        m_sprRenderShield.sprite = null;
        m_sprRenderHat.sprite = _hat.sprIcon;
        _tranHat.localScale = vLocalScale50;
        // The hat variant is scaled to half size and uses the headshot value as the maximum, so 2
        // against 5 reads "2/5".
        strContent = _currentHat.ToString() + "/" + _hat.iConfig_Headshot.ToString();
        m_txtText.text = strContent;
        _thisGameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide",1.5f);
    }

    public void Hide() {
        _thisGameObject.SetActive(false);
    }
}
