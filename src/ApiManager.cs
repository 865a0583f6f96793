/*
 * Exchanges JSON with a game backend over HTTP and applies the replies to the player's equipment.
 * GameApi only builds UnityWebRequests; the component's coroutines send them, parse the replies
 * with JsonUtility into the response classes and keep the results in public fields. A wallet
 * connect reports its outcome to WalletConnect.Instance. An account fetch, keyed by the wallet
 * saved in PlayerPrefs, either syncs NFT weapons, hats, shields and armor from the returned lists
 * or, on a failed request, strips every NFT item. The marketplace link is requested once at Start
 * and cached in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

public class ApiManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first ApiManager to wake. Other classes reach the component through this field.
    /// </summary>
    public static ApiManager Instance;
    /// <summary>
    /// Request body for the wallet connect call. code carries the wallet string handed to
    /// connectWallet.
    /// </summary>
    public class reqBody
    {
        public string code;
        public reqBody()
        {

        }
    }
    /// <summary>
    /// Request body for the account info call. accountId is filled from the wallet saved in
    /// PlayerPrefs.
    /// </summary>
    public class reqAccBody
    {
        public string accountId;
        public reqAccBody()
        {

        }
    }
    /// <summary>
    /// Parsed reply of the wallet connect call, passed on unchanged to
    /// WalletConnect.Instance.walletConnectSuccess.
    /// </summary>
    public class walletResponse
    {
        public bool success;
        public string accountId;
        public string message;
        public walletResponse()
        {

        }
    }

    [Serializable]
    public class marketLinkResponse
    {
        public string link;
        public bool success;
        public marketLinkResponse()
        {

        }
    }
    /// <summary>
    /// Owned items grouped by slot. The weapons, armours, helmets and shields lists are matched by
    /// name in getSuccessAccountInfo; this class never reads nfts, accountId or username.
    /// </summary>
    [Serializable]
    public class accountData
    {
        public dataObj[] weapons;
        public dataObj[] armours;
        public dataObj[] helmets;
        public dataObj[] shields;
        public dataObj[] nfts;
        public string accountId;
        public string username;
        public accountData()
        {

        }
    }
    [Serializable]
    public class accountResponse
    {
        public bool success;
        public accountData data;
        public accountResponse()
        {

        }
    }
    /// <summary>
    /// One owned item. name is compared with fixed labels such as "SHIELD 5", and proficiency is
    /// copied into the matching item's proficiencyLevel.
    /// </summary>
    [Serializable]
    public class dataObj
    {
        public string id;
        public string name;
        public int proficiency;
        public dataObj()
        {

        }
    }
    /// <summary>
    /// Static request builders. They return an unsent request, so the caller must call
    /// SendWebRequest and dispose of it; the coroutines below do this with using.
    /// </summary>
    public class GameApi
    {
        /// <summary>
        /// Re-read on every access. The GAME_API_URL environment variable wins when set, otherwise
        /// the fixed base address is used.
        /// </summary>
        public static string url => Environment.GetEnvironmentVariable("GAME_API_URL") ?? "https://game-server.example/api/v1";
        public static bool loaded;

        /// <summary>
        /// The full address is url followed by api, and method is the HTTP verb string. A null
        /// postObject leaves the request without an upload handler, which is how the GET call is
        /// built. A buffer download handler is always attached, so downloadHandler.text can be read
        /// after sending.
        /// </summary>
        public static UnityWebRequest asyncRequest(string method, string url, string api, string token, System.Object postObject)
        {


            var request = new UnityWebRequest(url + api, method);
            if (postObject != null)
            {
                // The object is serialized to JSON, then filtered through HandlePostData before
                // being encoded as UTF-8 bytes.
                string data = HandlePostData(JsonUtility.ToJson(postObject));
                byte[] payload = Encoding.UTF8.GetBytes(data);
                request.uploadHandler = new UploadHandlerRaw(payload);
            }
            request.downloadHandler = new DownloadHandlerBuffer();

           
            request.SetRequestHeader("Content-Type", "application/json");
            // An Authorization Bearer header is added only when token is not null.
            if (token != null)
            {
                request.SetRequestHeader("Authorization", "Bearer " + token);
             
            }
            var sendRequestType = request.GetType().GetMethod("SendWebRequest");
            if (sendRequestType == null)
            {
                sendRequestType = request.GetType().GetMethod("Send");

            }

            return request;
        }

        /// <summary>
        /// First replaces two placeholder tokens with the locale codes en-US and zh-CN. Then it
        /// strips every string field whose value is empty, so blank fields are left out of the
        /// body. The three patterns cover a field followed by a comma, a field preceded by a comma,
        /// and a field standing alone. For example, {"code":"","x":"1"} becomes {"x":"1"},
        /// {"x":"1","code":""} becomes {"x":"1"}, and {"code":""} becomes {}. Numeric and boolean
        /// fields never match.
        /// </summary>
        private static string HandlePostData(string oldData)
        {
            var newData = oldData.Replace("thisShouldBeENHyphenUS", "en-US");
            newData = newData.Replace("thisShouldBeZHHyphenCN", "zh-CN");

            newData = new Regex("\"\\w+?\":\"\",").Replace(newData, "");
            newData = new Regex(",\"\\w+?\":\"\"").Replace(newData, "");
            newData = new Regex("\"\\w+?\":\"\"").Replace(newData, "");

            return newData;
        }

        /// <summary>
        /// POSTs the wallet code to the wallet connect endpoint.
        /// </summary>
        public static UnityWebRequest walletConnect(reqBody body)
        {
            // request api endpoint
            string api = "/walletConnectTest";

            // token
            string token = "";

            return asyncRequest("POST", url, api, token, body);
        }

        /// <summary>
        /// POSTs the account id to the account info endpoint.
        /// </summary>
        public static UnityWebRequest getAccountInfo(reqAccBody body)
        {
            // request api endpoint
            string api = "/getAccountInfo";

            // token
            string token = "";

            return asyncRequest("POST", url, api, token, body);
        }

        /// <summary>
        /// GET with no body, so asyncRequest attaches no upload handler.
        /// </summary>
        public static UnityWebRequest getMarketplaceLink()
        {
            // request api endpoint
            string api = "/getMarketplaceLink";

            // token
            string token = "";

            return asyncRequest("GET", url, api, token, null);
        }
    }

    [SerializeField] const string ApiUrl = "https://game-server.example/api/v1";

    /// <summary>
    /// Keeps a single instance: the first one becomes Instance, and any later one destroys its own
    /// GameObject.
    /// </summary>
    void Awake()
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
    /// <summary>
    /// Last parsed wallet reply. RemoveWalletInfo sets it back to null.
    /// </summary>
    public walletResponse WalletData;
    /// <summary>
    /// Last parsed account reply. It is overwritten even when success is false.
    /// </summary>
    public accountResponse AccountData;
    public marketLinkResponse marketLink;


    /// <summary>
    /// Scratch fields shared by the sync loops. Each one holds the last item visited and is reused
    /// on every pass.
    /// </summary>
    WeaponData WEAPON_DATA1;
    HatData HAT_DATA;
    ShieldData SHIELD_DATA;
    ArmorData ARMOR_DATA;
    /// <summary>
    /// Gate for getAccountInfo. It drops to false when a fetch starts and returns to true half a
    /// second later in unscaled time.
    /// </summary>
    private bool fiveSecBool = true;

    // Start is called before the first frame update
    void Start()
    {
        // The marketplace link is fetched once per component lifetime, without waiting for a
        // wallet.
        StartCoroutine(fetchMarketplaceLink());
    }


    /// <summary>
    /// Wraps the wallet string as the code field and runs the request as a coroutine, so the
    /// outcome arrives later through WalletConnect.Instance.
    /// </summary>
    public void connectWallet(string wallet)
    {
        reqBody b = new reqBody();
        b.code= wallet;
        StartCoroutine(GetWalletInfo(b));
    }

    IEnumerator GetWalletInfo(reqBody body)
    {
        using var www = GameApi.walletConnect(body);

        Debug.Log("1");
        Debug.Log("2");
        yield return www.SendWebRequest();

        // Any result other than Success, such as a connection, protocol or data error, goes to
        // walletConnectFail, and no body is parsed.
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            Debug.Log("Fail!");
            WalletConnect.Instance.walletConnectFail();
        }
        else
        {
            Debug.Log(www.result);
            Debug.Log("Form upload complete!");
            string jsonArray = www.downloadHandler.text;
            Debug.Log(jsonArray);

            WalletData = JsonUtility.FromJson<walletResponse>(jsonArray);

            WalletConnect.Instance.walletConnectSuccess(WalletData);
        }
    }

    /// <summary>
    /// Does nothing when no wallet is stored, since PlayerPrefs.GetString returns an empty string
    /// for a missing key. Calls made within half a second of an accepted one are dropped.
    /// </summary>
    public void getAccountInfo()
    {
        string wallet = PlayerPrefs.GetString("Wallet");
        Debug.Log(wallet);
        if (wallet.Length > 0)
        {

            if (fiveSecBool)
            {
                fiveSecBool = false;
                StartCoroutine(fetchAccountInfo(wallet));
                // The reset timer runs alongside the fetch and does not wait for it. A slow
                // request can therefore still be in flight when the next call is accepted.
                StartCoroutine(setBoolToTrue());
            }
        }

    }

   IEnumerator setBoolToTrue()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        fiveSecBool = true;
    }
    /// <summary>
    /// Looks up the account for wallet x and syncs equipment from the reply.
    /// </summary>
    IEnumerator fetchAccountInfo(string x)
    {
        reqAccBody a = new reqAccBody();
        a.accountId = x;

        using var www = GameApi.getAccountInfo(a);

        yield return www.SendWebRequest();

        // A failed request both notifies the wallet UI and strips all NFT equipment through
        // getFailAccountInfo.
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            Debug.Log("Failed geting market link from API!");
            WalletConnect.Instance.walletConnectFail();
            getFailAccountInfo();

        }
        else
        {

            Debug.Log(www.result);
            string jsonArray = www.downloadHandler.text;

            Debug.Log(jsonArray);

            AccountData = JsonUtility.FromJson<accountResponse>(jsonArray);
            // When the server reports success as false, only a log line is written, and item flags
            // and equipped slots stay as they were.
            if (AccountData.success)
            {
                getSuccessAccountInfo(AccountData.data);
               
            }
            else
            {
                Debug.Log("No data");
            }
        }
    }

    /// <summary>
    /// Requests the marketplace link and, when the reply reports success, caches it under the
    /// MarketplaceLink key.
    /// </summary>
    IEnumerator fetchMarketplaceLink()
    {

        using var www = GameApi.getMarketplaceLink();

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            Debug.Log("Fail!");
        }
        else
        {
                   
            string jsonArray = www.downloadHandler.text;
            marketLink = JsonUtility.FromJson<marketLinkResponse>(jsonArray);
            // PlayerPrefs.Save writes the cached link to disk right away rather than waiting for
            // the application to quit.
            if (marketLink.success)
            {
                Debug.Log("aaaaaaaa" + marketLink.link);
                PlayerPrefs.SetString("MarketplaceLink", marketLink.link);
                PlayerPrefs.Save();
            }
        }
    }
    /// <summary>
    /// Runs the same sync for four slots in turn: weapons, hats, shields, armor. For every
    /// configured NFT item of the character, it first decides whether the account lists it. It then
    /// sets ACTIVED and proficiencyLevel. Whenever the slot's equipped choice changes, it also
    /// updates that choice, saves the player data and posts outfit and info events. Items that are
    /// not NFT are never touched.
    /// </summary>
    public void getSuccessAccountInfo(accountData AccountData)
    {
        // max_weapon is not read anywhere in this method.
        int max_weapon = System.Enum.GetNames(typeof(TheEnumManager.WEAPON)).Length;


        foreach (TheEnumManager.WEAPON _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character)._LIST_CONFIG_WEAPON)
        {
            WEAPON_DATA1 = TheWeaponManager.Instance.GetWeapon(_index);
            if (WEAPON_DATA1.isNFT)
            {
                bool checkWeapon = false;
               
                int _proficiencyLevel = 0;

                // Scans the whole list. A hit needs both the exact label and the matching enum
                // value. When the same label appears twice, the later entry's proficiency wins.
                // For example, weapons [{"name":"WEAPON 6","proficiency":3}] sets proficiency 3
                // for weapon_6, while every other NFT weapon finds no hit.
                for(int i = 0; i < AccountData.weapons.Length; i++)
                {
                    dataObj CURRENT_WEAPON = AccountData.weapons[i];
                    if (CURRENT_WEAPON.name == "WEAPON 3" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_3)
                    {
                        checkWeapon = true;
                       
                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }else
                        if (CURRENT_WEAPON.name == "WEAPON 6" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_6)
                    {
                        checkWeapon = true;
                       
                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }else
                    if (CURRENT_WEAPON.name == "WEAPON 9" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_9)
                    {
                        checkWeapon = true;
                       
                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }else
                        if (CURRENT_WEAPON.name == "WEAPON 12" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_12)
                    {
                        checkWeapon = true;
                       
                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }
                    else
                        if (CURRENT_WEAPON.name == "WEAPON 13" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_13)
                    {
                        checkWeapon = true;
                       
                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }
                    else
                        if (CURRENT_WEAPON.name == "WEAPON 14" && WEAPON_DATA1.eWeapon == TheEnumManager.WEAPON.weapon_14)
                    {
                        checkWeapon = true;

                        _proficiencyLevel = CURRENT_WEAPON.proficiency;
                    }
                }

                // The owned item is activated with the reported proficiency. If it is equipped
                // while UNLOCK is false, the slot falls back to weapon_defaul.
                if (checkWeapon)
                {
                    WEAPON_DATA1.ACTIVED = true;
                    WEAPON_DATA1.proficiencyLevel = _proficiencyLevel;

                    if (TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE == WEAPON_DATA1.eWeapon && !WEAPON_DATA1.UNLOCK)
                    {
                        TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE = TheEnumManager.WEAPON.weapon_defaul;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                }
                else
                {
                    // An item not in the list is taken off if equipped, then deactivated with
                    // proficiency 0.
                    if (TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE == WEAPON_DATA1.eWeapon)
                    {
                        TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE = TheEnumManager.WEAPON.weapon_defaul;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                    WEAPON_DATA1.ACTIVED = false;
                    WEAPON_DATA1.proficiencyLevel = 0;
                }

                // Posted once for every NFT weapon visited, in addition to any event posted on an
                // equip change.
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

        // Hats follow the weapon pattern. They are matched against the helmets list with the
        // labels HELMET 3, 5, 7 and 8, and an unequipped hat slot becomes HAT.none.
        foreach (TheEnumManager.HAT _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_HAT)
        {
            HAT_DATA = TheWeaponManager.Instance.GetHat(_index);
            if (HAT_DATA.isNFT)
            {
                bool checkHat = false;
             
                int _proficiencyLevel = 0;

                for (int i = 0; i < AccountData.helmets.Length; i++)
                {
                    dataObj CURRENT_HAT = AccountData.helmets[i];
                    if (CURRENT_HAT.name == "HELMET 3" && HAT_DATA.eHat == TheEnumManager.HAT.hat_3)
                    {
                        checkHat = true;
                       
                        _proficiencyLevel = CURRENT_HAT.proficiency;
                    }else
                    if (CURRENT_HAT.name == "HELMET 5" && HAT_DATA.eHat == TheEnumManager.HAT.hat_5)
                    {
                        checkHat = true;
                       
                        _proficiencyLevel = CURRENT_HAT.proficiency;
                    }else
                        if (CURRENT_HAT.name == "HELMET 7" && HAT_DATA.eHat == TheEnumManager.HAT.hat_7)
                    {
                        checkHat = true;
                       
                        _proficiencyLevel = CURRENT_HAT.proficiency;
                    }else
                        if (CURRENT_HAT.name == "HELMET 8" && HAT_DATA.eHat == TheEnumManager.HAT.hat_8)
                    {
                        checkHat = true;
                        
                        _proficiencyLevel = CURRENT_HAT.proficiency;
                    }
                }
                    if (checkHat)
                {
                    HAT_DATA.ACTIVED = true;
                    HAT_DATA.proficiencyLevel = _proficiencyLevel;
                    if (TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE == HAT_DATA.eHat && !HAT_DATA.UNLOCK)
                    {
                        TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE = TheEnumManager.HAT.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                }
                else
                {
                    if (TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE == HAT_DATA.eHat)
                    {   
                        Debug.Log("equiped hat " + HAT_DATA.eHat.ToString());
                        TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE = TheEnumManager.HAT.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                    HAT_DATA.ACTIVED = false;
                    HAT_DATA.proficiencyLevel = 0;
                }
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

        // Shields follow the same pattern with the labels SHIELD 3, 5, 7 and 8, and the slot falls
        // back to SHIELD.none.
        foreach (TheEnumManager.SHIELD _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_SHIELD)
        {
            SHIELD_DATA = TheWeaponManager.Instance.GetShield(_index);
            if (SHIELD_DATA.isNFT)
            {
                bool checkShield = false;
               
                int _proficiencyLevel = 0;

                for (int i = 0; i < AccountData.shields.Length; i++)
                {
                    dataObj CURRENT_SHIELD = AccountData.shields[i];
                    if (CURRENT_SHIELD.name == "SHIELD 3" && SHIELD_DATA.eShield == TheEnumManager.SHIELD.shield_3)
                    {
                        checkShield = true;
                        
                        _proficiencyLevel = CURRENT_SHIELD.proficiency;
                    }else
                    if (CURRENT_SHIELD.name == "SHIELD 5" && SHIELD_DATA.eShield == TheEnumManager.SHIELD.shield_5)
                    {
                        checkShield = true;
                       
                        _proficiencyLevel = CURRENT_SHIELD.proficiency;
                    }else
                        if (CURRENT_SHIELD.name == "SHIELD 7" && SHIELD_DATA.eShield == TheEnumManager.SHIELD.shield_7)
                    {
                        checkShield = true;
                       
                        _proficiencyLevel = CURRENT_SHIELD.proficiency;
                    }else
                        if (CURRENT_SHIELD.name == "SHIELD 8" && SHIELD_DATA.eShield == TheEnumManager.SHIELD.shield_8)
                    {
                        checkShield = true;
                       
                        _proficiencyLevel = CURRENT_SHIELD.proficiency;
                    }
                }
                if (checkShield)
                {
                    SHIELD_DATA.ACTIVED = true;
                    SHIELD_DATA.proficiencyLevel = _proficiencyLevel;
                    if (TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE == SHIELD_DATA.eShield && !SHIELD_DATA.UNLOCK)
                    {
                        TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE = TheEnumManager.SHIELD.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                }
                else
                {
                    if (TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE == SHIELD_DATA.eShield)
                    {   
                        Debug.Log("equiped shield " + SHIELD_DATA.eShield.ToString());
                        TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE = TheEnumManager.SHIELD.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                    SHIELD_DATA.ACTIVED = false;
                    SHIELD_DATA.proficiencyLevel = 0;
                }
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

        // Armor is matched against the armours list with the labels ARMOR 2, 5 and 6, and the slot
        // falls back to ARMOR.none.
        foreach (TheEnumManager.ARMOR _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_ARMOR)
        {
            ARMOR_DATA = TheWeaponManager.Instance.GetArmor(_index);
            if (ARMOR_DATA.isNFT)
            {
                bool checkArmor = false;
                int _proficiencyLevel = 0;

                for (int i = 0; i < AccountData.armours.Length; i++)
                {
                    dataObj CURRENT_ARMOR = AccountData.armours[i];
                    if (CURRENT_ARMOR.name == "ARMOR 2" && ARMOR_DATA.eArmor == TheEnumManager.ARMOR.armor_2)
                    {
                        checkArmor = true;
                        _proficiencyLevel = CURRENT_ARMOR.proficiency;
                    }else
                    if (CURRENT_ARMOR.name == "ARMOR 5" && ARMOR_DATA.eArmor == TheEnumManager.ARMOR.armor_5)
                    {
                        checkArmor = true;
                        _proficiencyLevel = CURRENT_ARMOR.proficiency;
                    }else
                    if (CURRENT_ARMOR.name == "ARMOR 6" && ARMOR_DATA.eArmor == TheEnumManager.ARMOR.armor_6)
                    {
                        checkArmor = true;
                        _proficiencyLevel = CURRENT_ARMOR.proficiency;
                    }
                }

                if (checkArmor)
                {   
                    ARMOR_DATA.ACTIVED = true;
                    ARMOR_DATA.proficiencyLevel = _proficiencyLevel;
                    if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR == ARMOR_DATA.eArmor && !ARMOR_DATA.UNLOCK)
                    {
                        TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR = TheEnumManager.ARMOR.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                }
                else
                {
                    if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR == ARMOR_DATA.eArmor)
                    {
                        Debug.Log("equiped hat " + ARMOR_DATA.eArmor.ToString());
                        TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR = TheEnumManager.ARMOR.none;
                        TheDataManager.Instance.SaveDataPlayer();
                        TheEventManager.PostGameEvent_OnChangeOutfit();
                        TheEventManager.PostGameEvent_OnUpdateInfo();
                    }
                    ARMOR_DATA.ACTIVED = false;
                    ARMOR_DATA.proficiencyLevel = 0;
                }
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

    }
    /// <summary>
    /// Runs the same four slot loops without any account list, treating every NFT item as not
    /// owned. Each one is deactivated with proficiency 0. If it is equipped, its slot resets to the
    /// default weapon or to none, the player data is saved and events are posted.
    /// </summary>
    public void getFailAccountInfo()
    {
        foreach (TheEnumManager.WEAPON _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character)._LIST_CONFIG_WEAPON)
        {
            WEAPON_DATA1 = TheWeaponManager.Instance.GetWeapon(_index);

            if (WEAPON_DATA1.isNFT)
            {
                if (TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE == WEAPON_DATA1.eWeapon)
                {
                    TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE = TheEnumManager.WEAPON.weapon_defaul;
                    TheDataManager.Instance.SaveDataPlayer();
                    TheEventManager.PostGameEvent_OnChangeOutfit();
                    TheEventManager.PostGameEvent_OnUpdateInfo();
                }

                WEAPON_DATA1.ACTIVED = false;
                WEAPON_DATA1.proficiencyLevel = 0;

                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }
        foreach (TheEnumManager.HAT _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_HAT)
        {
            HAT_DATA = TheWeaponManager.Instance.GetHat(_index);

            if (HAT_DATA.isNFT)
            {
                if (TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE == HAT_DATA.eHat)
                {
                    Debug.Log("equiped hat " + HAT_DATA.eHat.ToString());
                    TheEnumManager.HAT _hatIndex = TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE;
                    TheEnumManager.HAT hatIndex = HAT_DATA.eHat;
                    TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE = TheEnumManager.HAT.none;
                    TheDataManager.Instance.SaveDataPlayer();
                    TheEventManager.PostGameEvent_OnChangeOutfit();
                    TheEventManager.PostGameEvent_OnUpdateInfo();
                }
                HAT_DATA.ACTIVED = false;
                HAT_DATA.proficiencyLevel = 0;

                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

        foreach (TheEnumManager.SHIELD _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_SHIELD)
        {
            SHIELD_DATA = TheWeaponManager.Instance.GetShield(_index);

            if (SHIELD_DATA.isNFT)
            {
                if (TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE == SHIELD_DATA.eShield)
                {
                    Debug.Log("equiped shield " + SHIELD_DATA.eShield.ToString());
                    TheEnumManager.SHIELD _shieldIndex = TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE;
                    TheEnumManager.SHIELD shieldIndex = SHIELD_DATA.eShield;
                    TheDataManager.Instance.THE_DATA_PLAYER.SHIELD_IN_USE = TheEnumManager.SHIELD.none;
                    TheDataManager.Instance.SaveDataPlayer();
                    TheEventManager.PostGameEvent_OnChangeOutfit();
                    TheEventManager.PostGameEvent_OnUpdateInfo();


                }
                SHIELD_DATA.ACTIVED = false;
                SHIELD_DATA.proficiencyLevel = 0;
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }
        foreach (TheEnumManager.ARMOR _index in TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).LIST_CONFIG_ARMOR)
        {
            ARMOR_DATA = TheWeaponManager.Instance.GetArmor(_index);

            if (ARMOR_DATA.isNFT)
            {
                if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR == ARMOR_DATA.eArmor)
                {
                    Debug.Log("equiped armor " + ARMOR_DATA.eArmor.ToString());
                    TheEnumManager.ARMOR _armorIndex = TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR;
                    TheEnumManager.ARMOR armorIndex = ARMOR_DATA.eArmor;
                    TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR = TheEnumManager.ARMOR.none;
                    TheDataManager.Instance.SaveDataPlayer();
                    TheEventManager.PostGameEvent_OnChangeOutfit();
                    TheEventManager.PostGameEvent_OnUpdateInfo();
                }
                ARMOR_DATA.ACTIVED = false;
                ARMOR_DATA.proficiencyLevel = 0;

                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
        }

    }
    /// <summary>
    /// Clears only the wallet reply. AccountData and the item flags set by earlier syncs keep their
    /// values.
    /// </summary>
    public void RemoveWalletInfo()
    {
        WalletData = null;
    }
}
