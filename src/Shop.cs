using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    [Space(20)]

    [SerializeField]
    private Button buClose;

    void Start()
    {
        buClose.onClick.AddListener(delegate { SetButton(buClose); });
    }

    /// <summary>
    /// Only the close button is wired: it plays the back click and hides the shop popup.
    /// </summary>
    private void SetButton(Button _bu)
    {
        if (_bu == buClose)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.shop);
        }
    }
}
