/*
 * Manages the wallet-link popup, keeping one persistent instance and storing the linked account id
 * under the PlayerPrefs key Wallet. The connect button toggles: with a stored id it clears that
 * id, otherwise it sends the typed address to ApiManager. walletConnectSuccess then stores the
 * returned id or shows an error. While the popup is enabled, SetUp runs every second so that the
 * button label and input field follow the stored value.
 */
using UnityEngine;
using TheAnswer;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Text;

public class WalletConnect : MonoBehaviour
{
    public static WalletConnect Instance;
    public Button buClose;
    public Button buCncctWal;
    public InputField WalletAddress;
    public Text errorMsg;
    public bool isConnected;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        errorMsg.text = "";
        buClose.onClick.AddListener(() => SetButton(buClose));
        buCncctWal.onClick.AddListener(() => SetButton(buCncctWal));


        // isConnected is set only here from the stored id, so later connects or disconnects leave
        // it unchanged.
        if (PlayerPrefs.GetString("Wallet").Length > 0)
        {
            isConnected = true;
        }
        else 
        {
            isConnected = false;
        }
    }

    private void SetButton(Button _bu)
    {
        if (_bu == buClose)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.connect_wallet);
        }
        else if (_bu == buCncctWal)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            Save();
        }
    }
    private void Save()
    {
        errorMsg.text = "";
        // A stored id means the button reads Disconnect, so this branch unlinks; SetUp is called
        // directly so the UI changes without waiting for the next repeat.
        if (PlayerPrefs.GetString("Wallet").Length > 0)
        {
            PlayerPrefs.SetString("Wallet", null);
            PlayerPrefs.Save();
            WalletAddress.text = "";
            SetUp();
            ApiManager.Instance.getFailAccountInfo();
            MainCode_Menu.Instance.handleIsWalletConnected();
        }
        else 
        {    if (WalletAddress.text.Length != 0)
            {
                // Only a non-empty address is sent; an empty field does nothing beyond clearing
                // the error text.
                Debug.Log("wallllleeeeeee " + WalletAddress.text);
                ApiManager.Instance.connectWallet(WalletAddress.text);
            }
        }
    }

    public void walletConnectSuccess(ApiManager.walletResponse res) 
    {
        Debug.Log(res.success);
        Debug.Log(res.accountId);
        Debug.Log(res.message);
        if (res.success)
        {
            PlayerPrefs.SetString("Wallet", res.accountId);
            PlayerPrefs.Save();
            MainCode_Menu.Instance.handleIsWalletConnected();
            ApiManager.Instance.getAccountInfo();
        }
        else
        {
            // On failure the server's message is shown if it is non-empty, otherwise a generic
            // text, and getFailAccountInfo is called as in the disconnect branch.
            if (res.message.Length > 0)
            {
                errorMsg.text = res.message;
            }
            else 
            {
                errorMsg.text = "Network Error";
            }
            ApiManager.Instance.getFailAccountInfo();
        }
     }

    public void walletConnectFail()
    {
        errorMsg.text = "Network Error";
    }
    /// <summary>
    /// Only reads PlayerPrefs and sets the UI, so the repeated calls from OnEnable simply reapply
    /// the same labels.
    /// </summary>
    void SetUp()
    {
        buCncctWal.image.color = Color.white * 1f;
        if (PlayerPrefs.GetString("Wallet") != null && PlayerPrefs.GetString("Wallet").Length > 0)
        {
            buCncctWal.transform.Find("Note").gameObject.SetActive(false);
            buCncctWal.GetComponentInChildren<Text>().text = "Disconnect";
            buCncctWal.GetComponentInChildren<Text>().fontSize = 32;
            WalletAddress.text = "Wallet linked";
            WalletAddress.readOnly = true;
        }
        else
        {
            buCncctWal.transform.Find("Note").gameObject.SetActive(true);
            WalletAddress.readOnly = false;
            buCncctWal.GetComponentInChildren<Text>().fontSize = 38;
            buCncctWal.GetComponentInChildren<Text>().text = "Connect";
        }
    }
    void OnEnable()
    {
        errorMsg.text = "";
        // The first call comes after 0.1 seconds, then once per second until OnDisable cancels
        // every invoke on this component.
        InvokeRepeating("SetUp", 0.1f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }


    public class reqBody 
    {
        public string code;
    }
}
