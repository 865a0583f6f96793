/*
 * Closes the tutorial popup with a click sound when its close button is pressed; the listener is
 * attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private Button buClose;

    private void Start()
    {
        buClose.onClick.AddListener(() =>
        {
            SetButton(buClose);
        });
    }

    private void SetButton(Button _bu)
    {
        if (_bu == buClose)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.tutorial);
        }
    }
}
