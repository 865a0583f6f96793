using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The popup canvas, kept across scenes. Each popup is a direct child named after its POP_UP
/// member; showing and hiding one posts OnShowPopup or OnHidePopup.
/// </summary>
public class TheUiManager : MonoBehaviour
{
    public static TheUiManager Instance;

    public enum POP_UP { shop, tutorial, note, connect_wallet, pause, gameover, victory, rate }

    /// <summary>
    /// Members are the scene names.
    /// </summary>
    public enum SCENE { Menu, Gameplay }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    private GameObject GetPopup(POP_UP _popup)
    {
        return transform.Find(_popup.ToString()).gameObject;
    }

    public void ShowPopup(POP_UP _popup)
    {
        GetPopup(_popup).SetActive(true);
        TheEventManager.PostGameEvent_OnShowPopup();
    }

    /// <summary>
    /// The delay is in real time, so it also runs out while the game is paused.
    /// </summary>
    public void ShowPopup(POP_UP _popup, float _delay)
    {
        StartCoroutine(IeShowPopup(_popup, _delay));
    }

    private IEnumerator IeShowPopup(POP_UP _popup, float _delay)
    {
        yield return new WaitForSecondsRealtime(_delay);
        ShowPopup(_popup);
    }

    public void HidePopup(POP_UP _popup)
    {
        GetPopup(_popup).SetActive(false);
        TheEventManager.PostGameEvent_OnHidePopup();
    }

    public bool isShowing()
    {
        foreach (POP_UP _popup in Enum.GetValues(typeof(POP_UP)))
        {
            if (GetPopup(_popup).activeSelf) return true;
        }
        return false;
    }

    public void LoadScene(SCENE _scene)
    {
        foreach (POP_UP _popup in Enum.GetValues(typeof(POP_UP)))
        {
            if (GetPopup(_popup).activeSelf) HidePopup(_popup);
        }
        SceneManager.LoadScene(_scene.ToString());
    }

    public void SetCameraForPopupCanvas(Camera _camera)
    {
        GetComponent<Canvas>().worldCamera = _camera;
    }
}
