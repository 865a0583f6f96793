using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu scene: the two play modes, the shop, tutorial and wallet popups, and the wallet state.
/// </summary>
public class MainCode_Menu : MonoBehaviour
{
    public static MainCode_Menu Instance;

    [SerializeField]
    private Button buCampain, buNightmare, buShop, buTutorial, buWallet;
    [SerializeField]
    private Text txtWallet;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        buCampain.onClick.AddListener(() => SetButton(buCampain));
        buNightmare.onClick.AddListener(() => SetButton(buNightmare));
        buShop.onClick.AddListener(() => SetButton(buShop));
        buTutorial.onClick.AddListener(() => SetButton(buTutorial));
        buWallet.onClick.AddListener(() => SetButton(buWallet));

        MusicManager.Instance.Play();
        handleIsWalletConnected();
        // A linked wallet refreshes its NFT items on every visit to the menu.
        ApiManager.Instance.getAccountInfo();
    }

    private void SetButton(Button _bu)
    {
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);

        if (_bu == buCampain || _bu == buNightmare)
        {
            TheDataManager.Instance.THE_DATA_PLAYER.eGAME_MODE = _bu == buCampain ? TheEnumManager.GAME_MODE.campain : TheEnumManager.GAME_MODE.nightmare;
            TheDataManager.Instance.SaveDataPlayer();
            TheUiManager.Instance.LoadScene(TheUiManager.SCENE.Gameplay);
        }
        else if (_bu == buShop)
        {
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.shop);
            StartCoroutine(IeRedrawShop());
        }
        else if (_bu == buTutorial)
        {
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.tutorial);
        }
        else if (_bu == buWallet)
        {
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.connect_wallet);
        }
    }

    /// <summary>
    /// Hidden cards miss the updates (a wallet linked or unlinked meanwhile): redraws them a frame
    /// later, once the cards have started.
    /// </summary>
    private IEnumerator IeRedrawShop()
    {
        yield return null;
        TheEventManager.PostGameEvent_OnUpdateInfo();
    }

    /// <summary>
    /// The stored "Wallet" is the only record of a link; empty means none.
    /// </summary>
    public void handleIsWalletConnected()
    {
        txtWallet.text = PlayerPrefs.GetString("Wallet").Length > 0 ? "WALLET LINKED" : "NO WALLET";
    }
}
