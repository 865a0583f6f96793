/*
 * Runs one shop card for a shield. Setup loads the shield's data from the weapon manager and fills
 * the fixed texts, and HandleUpdateInfo redraws the badge, track sprite, price label and lock
 * state from that data. HandleUpdateInfo also runs each time the static OnUpdateInfo event fires
 * while the card is enabled. The choose button goes through SetButton, which equips an owned
 * shield, shows a note popup, or opens the buying frame. The buy button then calls Buy, which
 * charges coins, marks the shield owned and posts the refresh event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTrackShield : MonoBehaviour
{
    [SerializeField]
    private TheEnumManager.SHIELD eShield;
    /// <summary>
    /// Unset until Setup runs with a shield other than none; every handler below reads it.
    /// </summary>
    private ShieldData SHIELD_DATA;

    [SerializeField]
    private Image imaIcon;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Text txtValue;
    [SerializeField]
    private Text txtName;

    [SerializeField]
    private Text txtArmorHpExtral;
    [SerializeField]
    private Text txtRequestLevel;
    [SerializeField]
    private GameObject objBuyingFrame;


    [SerializeField]
    private Button buChoose;
    [SerializeField]
    private Button buBack;
    [SerializeField]
    private Button buBuy;
    [SerializeField]
    private Button buRemove;

    [SerializeField]
    private GameObject objRay;
    [SerializeField]
    private Image imaTrack;
    [SerializeField]
    private Sprite spriTrackBlue;
    [SerializeField]
    private Sprite sprTrackYellow;
    [SerializeField]
    private Sprite spriTrackNFTBlue;
    [SerializeField]
    private Sprite spriTrackNFTYellow;
    [SerializeField]
    private Image imaLock;

    [SerializeField]
    private Sprite spriBadge1;
    [SerializeField]
    private Sprite spriBadge2;
    [SerializeField]
    private Sprite spriBadge3;
    [SerializeField]
    private Image imaBadge;
    [SerializeField]
    private Image imaNFTBadge;



    /// <summary>
    /// Only the z angle changes, starting from zero, and it is written to objRay each frame.
    /// </summary>
    private Vector3 vEuler;

    private void Awake()
    {
        // Each listener passes its own button so that SetButton can branch by comparing
        // references.
        buChoose.onClick.AddListener(() =>
        {
            SetButton(buChoose);
        });
        buBack.onClick.AddListener(() =>
        {
            SetButton(buBack);
        });
        buBuy.onClick.AddListener(() =>
        {
            SetButton(buBuy);
        });
        buRemove.onClick.AddListener(() =>
        {
            SetButton(buRemove);
        });
    }
    private void Update()
    {
        // The step is per frame, not per second, so at 60 frames per second the ray turns 6
        // degrees a second.
        vEuler.z -= 0.1f;
        objRay.transform.eulerAngles = vEuler;
    }

    private void SetButton(Button _bu)
    {
        // The checks run in order and the first match wins, so an owned shield is never offered
        // for sale.
        if (_bu == buChoose)
        {
            // Owned but still locked: equipping is refused and the level note is shown.
            if (SHIELD_DATA.ACTIVED && !SHIELD_DATA.UNLOCK)
            {
                Debug.Log("Not enought level2");
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                return;
            }
            else if (SHIELD_DATA.ACTIVED)
            {
                Debug.Log("ACTIVED");
                // Equipping only sets the flag; the posted events let other listeners react and
                // make subscribed cards redraw, which shows this card's ray and Remove button.
                SHIELD_DATA.IS_CURRENT = true;
                TheEventManager.PostGameEvent_OnChangeOutfit();
                TheEventManager.PostGameEvent_OnUpdateInfo();
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_use_shield);
                return;
            }
            else if (SHIELD_DATA.isNFT)
            {
                // An unowned NFT shield cannot be bought with coins, so only a note appears.
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.buy_nft.ToString());
                return;
            }
            else if (SHIELD_DATA.UNLOCK || TheDataManager.Instance.eMode == TheDataManager.MODE.Debug)
            {
                // Debug mode skips the unlock flag but still needs coins of at least PRICE; equal
                // coins pass, e.g. 300 coins against price 300.
                if (TheDataManager.Instance.THE_DATA_PLAYER.iCoin < SHIELD_DATA.PRICE)
                {
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_coin.ToString());
                    Debug.Log("Not ennough coin");
                    return;
                }
            }
            else
            {
                // A level equal to LEVEL_UNLOCK still counts as too low: level 5 against 5 shows
                // the note, while level 6 only plays a sound and returns.
                if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM <= SHIELD_DATA.LEVEL_UNLOCK)
                {
                    Debug.Log("Not enought level");
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                    return;
                }
                else
                {
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
                    return;
                }
            }
            // Reached only from the unlocked-or-Debug branch with enough coins; every other branch
            // returned above.
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            objBuyingFrame.SetActive(true);
        }
        else if (_bu == buBuy)
        {
            Buy();
        }
        else if (_bu == buBack)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
            objBuyingFrame.SetActive(false);
        }
        else if (_bu == buRemove)
        {
            Remove();
        }
    }

    /// <summary>
    /// none leaves the card untouched, including any earlier shield and data, so an empty slot
    /// keeps its old display.
    /// </summary>
    public void Setup(TheEnumManager.SHIELD _shield)
    {
        if (_shield == TheEnumManager.SHIELD.none)
            return;
        eShield = _shield;
        // The data is fetched again on each call, so calling this after Buy redraws from the
        // manager's current entry.
        SHIELD_DATA = TheWeaponManager.Instance.GetShield(_shield);
        txtName.text = SHIELD_DATA.strName;
        imaIcon.sprite = SHIELD_DATA.sprIcon;
        txtValue.text = SHIELD_DATA.iConfig_BaseDefense.ToString();
        txtArmorHpExtral.text = "+" + SHIELD_DATA.iConfig_HpArmorExtral + "%";
        HandleUpdateInfo();
    }

    public void Buy()
    {
        // This method does no coin comparison of its own; the choose branch of SetButton is where
        // coins are checked. For example, 500 coins and a price of 300 leave 200.
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin -= SHIELD_DATA.PRICE;
        SHIELD_DATA.ACTIVED = true;


        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        TheEventManager.PostGameEvent_OnUpdateInfo();
        // The posted event has already redrawn this card; Setup reloads the data and redraws it
        // once more.
        Setup(eShield);

        objBuyingFrame.SetActive(false);
    }

    private void Remove()
    {
        // Unequips only: the shield stays owned, and the refresh hides the ray and the Remove
        // button.
        SHIELD_DATA.IS_CURRENT = false;
        TheEventManager.PostGameEvent_OnChangeOutfit();
        TheEventManager.PostGameEvent_OnUpdateInfo();
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
    }

    private void HandleUpdateInfo()
    {
        // Any refresh closes an open buying frame, including one on another card when a purchase
        // posts the event.
        objBuyingFrame.SetActive(false);

        // Levels 1 and 2 and any level of 3 or more pick a badge sprite; 0 or below hides the
        // badge.
        if (SHIELD_DATA.proficiencyLevel == 1)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge1;
        }
        else if (SHIELD_DATA.proficiencyLevel == 2)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge2;
        }
        else if (SHIELD_DATA.proficiencyLevel >= 3)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge3;
        }
        else
        {
            imaBadge.gameObject.SetActive(false);
            imaBadge.sprite = null;
        }
        if (SHIELD_DATA.ACTIVED)
        {
            if (SHIELD_DATA.isNFT)
            {
                imaNFTBadge.gameObject.SetActive(true);
                imaTrack.sprite = spriTrackNFTYellow;
            }
            else
            {
                imaNFTBadge.gameObject.SetActive(false);
                imaTrack.sprite = sprTrackYellow;
            }

            if (SHIELD_DATA.IS_CURRENT)
            {
                objRay.SetActive(true);
                txtPrice.text = "EQUIPED";
                buRemove.gameObject.SetActive(true);
            }
            else
            {
                objRay.SetActive(false);
                buRemove.gameObject.SetActive(false);
                txtPrice.text = "EQUIP";
            }
        }

        else
        {
            objRay.SetActive(false);
            buRemove.gameObject.SetActive(false);
            if (SHIELD_DATA.isNFT)
            {
                imaTrack.sprite = spriTrackNFTBlue;
                imaNFTBadge.gameObject.SetActive(true);
                txtPrice.text = "NFT";
            }
            else
            {
                imaTrack.sprite = spriTrackBlue;
                imaNFTBadge.gameObject.SetActive(false);
                txtPrice.text = SHIELD_DATA.PRICE.ToString();
            }

        }
        if (SHIELD_DATA.UNLOCK)
        {
            // Multiplying white by 0 zeroes all four channels, alpha included, so the lock image
            // turns fully transparent while staying active.
            imaLock.color = Color.white * 0f;
            imaIcon.color = Color.white;
            txtRequestLevel.text = "";
        }
        else
        {
            imaLock.color = Color.white;
            // A locked icon is drawn at 40 percent opacity next to its required level, e.g. "LVL
            // 10".
            imaIcon.color = new Color(1f, 1f, 1f, 0.4f);
            txtRequestLevel.text = "LVL " + SHIELD_DATA.LEVEL_UNLOCK;
        }
    }

    private void OnEnable()
    {
        // The handler is added in OnEnable and removed in OnDisable, so disabled cards skip
        // refreshes and the static event drops this card once it is disabled.
        TheEventManager.OnUpdateInfo += HandleUpdateInfo;
    }
    private void OnDisable()
    {
        TheEventManager.OnUpdateInfo -= HandleUpdateInfo;
    }
}
