/*
 * Shows a message popup chosen by a string id and, when the Done button is pressed, carries out
 * the reward or action tied to that same id. SetNote stores the id in a static field and picks the
 * text. SetButton later matches the stored id again to decide what Done does. SetNote therefore
 * has to run before Done is pressed. Ids come from the local NOTE enum and from the rewarded-video
 * enum, and they are matched by their ToString names. Awake keeps a single instance, which the
 * static methods reach through Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Note : MonoBehaviour
{
    /// <summary>
    /// Set by the first Note to wake. SetNote reaches the popup's widgets through it, so SetNote
    /// works only after that Awake has run.
    /// </summary>
    public static Note Instance;

    /// <summary>
    /// Holds the id from the last SetNote call. It is static so that the instance's button handler
    /// can read what the static SetNote wrote.
    /// </summary>
    private static string NOTE_CONTENT;

    [SerializeField]
    private Button buBack;
    [SerializeField]
    private Button buDone;
    [SerializeField]
    private Text txtContent;

    /// <summary>
    /// Each listener passes its own button, so SetButton can tell which one was pressed by
    /// comparing references.
    /// </summary>
    void Start()
    {
        buBack.onClick.AddListener(delegate { SetButton(buBack); });
        buDone.onClick.AddListener(delegate { SetButton(buDone); });
    }

    private void Awake()
    {
        // Keeps one Note. A later copy destroys its whole GameObject and leaves Instance pointing
        // at the first.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Back only plays a sound and closes the popup, with no reward. Done runs the branch matching
    /// NOTE_CONTENT and then hides the popup at the end of the chain in every case.
    /// </summary>
    private void SetButton(Button _bu)
    {
        if (_bu == buBack)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.note);
        }
        if (_bu == buDone)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            // Ids are matched as enum name text: SetNote("gift_2") equals
            // REWARED_VIDEO.gift_2.ToString() here. Ids with no branch, such as
            // not_enough_level_to_unlock, only reach the final hide.
            if (NOTE_CONTENT.Equals(NOTE.not_enough_coin.ToString()))
            {
                TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.note);
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.free_gem.ToString()))
            {
                // Calls Get on the same pack whose iCoinToAdd SetNote put into the message, so the
                // shown amount and the grant come from one pack.
                TheDataManager.Instance.m_IapMananger.GetIapPack
                    (TheEnumManager.IAP_PACKAGE.pack_FreeCoin).Get();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_1.ToString()))
            {
                // Each support count is read and then stored back one higher; for example a
                // supper_arrow count of 3 becomes 4.
                int temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.supper_arrow).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.supper_arrow, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.freeze).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.freeze, temp_data + 1);
                // Saves once after all the increments, then posts the update event so listeners
                // can refresh the counts they show.
                TheDataManager.Instance.SaveDataPlayer();
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_2.ToString()))
            {
                // gift_2 gives the same arrow and freeze as gift_1 plus one more_hp.
                int temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.supper_arrow).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.supper_arrow, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.freeze).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.freeze, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.more_hp).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.more_hp, temp_data + 1);
                TheDataManager.Instance.SaveDataPlayer();
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_3.ToString()))
            {
                // gift_3 and gift_4 have identical bodies: one each of supper_arrow, freeze,
                // more_hp and shield.
                int temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.supper_arrow).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.supper_arrow, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.freeze).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.freeze, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.more_hp).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.more_hp, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.shield).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.shield, temp_data + 1);
                TheDataManager.Instance.SaveDataPlayer();
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_4.ToString()))
            {
                int temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.supper_arrow).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.supper_arrow, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.freeze).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.freeze, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.more_hp).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.more_hp, temp_data + 1);

                temp_data = TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(TheEnumManager.SUPPORT.shield).iValue;
                TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(TheEnumManager.SUPPORT.shield, temp_data + 1);
                TheDataManager.Instance.SaveDataPlayer();
                TheEventManager.PostGameEvent_OnUpdateInfo();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.continue_game.ToString()))
            {
                // Resumes play through the gameplay singleton, which must exist in the loaded
                // scene when this branch runs.
                MainCode_Gameplay.Instance.ContinueGame();
            }
            else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.x2_giftcoin.ToString()))
            {
                // No data changes here; what the extra coins amount to is left to the listeners of
                // this event.
                TheEventManager.PostGameEvent_OnX2Coin();
            }
            else if (NOTE_CONTENT.Equals(NOTE.buy_nft.ToString()))
            {
                // GetString returns an empty string for a missing key, and an empty link fails the
                // length check, so nothing is opened.
                string url = PlayerPrefs.GetString("MarketplaceLink");
                Debug.Log("MARKETPLACE link " + url);
                if (url.Length > 0)
                {
                    Application.OpenURL(url);
                }
            }
            TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.note);
        }
    }

    /// <summary>
    /// Shares the string space with the rewarded-video ids. A name used in both would match
    /// whichever branch comes first in the chains.
    /// </summary>
    public enum NOTE
    {
        not_enough_coin,
        not_enough_level_to_unlock,

        buy_nft
    }

    /// <summary>
    /// Ids with no matching branch leave the previous message text in place, but the id is still
    /// stored for Done.
    /// </summary>
    public static void SetNote(string _id)
    {
        // Back is made visible on every call, whatever state it was left in before.
        Instance.buBack.gameObject.SetActive(true);
        NOTE_CONTENT = _id;
        if (NOTE_CONTENT.Equals(NOTE.not_enough_coin.ToString()))
        {
            Instance.txtContent.text = "You don't have enough coins.";
        }

        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.free_gem.ToString()))
        {
            // The coin amount is read from the pack at display time, so the text follows the
            // pack's current iCoinToAdd.
            Instance.txtContent.text = "You got +" +
                TheDataManager.Instance.m_IapMananger.GetIapPack(TheEnumManager.IAP_PACKAGE.pack_FreeCoin).iCoinToAdd.ToString()
                + " coins.";
        }
        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.continue_game.ToString()))
        {
            Instance.txtContent.text = "Click OK button to continue!";
        }

        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_1.ToString()))
        {
            Instance.txtContent.text = "Congratulations! \n You have received a gift!";
        }
        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_2.ToString()))
        {
            Instance.txtContent.text = "Congratulations! \n You have received a gift!";
        }
        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_3.ToString()))
        {
            Instance.txtContent.text = "Congratulations! \n You have received a gift!";
        }
        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.gift_4.ToString()))
        {
            Instance.txtContent.text = "Congratulations! \n You have received a gift!";
        }
        else if (NOTE_CONTENT.Equals(TheAdsManager.REWARED_VIDEO.x2_giftcoin.ToString()))
        {
            Instance.txtContent.text = "Congratulations! \n You have received a gift!";
        }
        else if (NOTE_CONTENT.Equals(NOTE.not_enough_level_to_unlock.ToString()))
        {
            Instance.txtContent.text = "Reach higher level to unlock this item!";
        }
        else if (NOTE_CONTENT.Equals(NOTE.buy_nft.ToString()))
        {
            Instance.txtContent.text = "Go to marketplace!";
        }
    }
}
