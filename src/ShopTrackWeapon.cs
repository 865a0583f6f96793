/*
 * Runs one shop card for a weapon, working like the shield card. Setup loads the weapon's data and
 * draws it, SetButton routes the choose, buy and back buttons, and Buy charges coins and posts
 * OnUpdateInfo so that enabled cards redraw. Unlike the shield card it has no Remove button. It
 * also decides the lock display from the player's level rather than from the unlock flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopTrackWeapon : MonoBehaviour
{
    [SerializeField]
    private TheEnumManager.WEAPON eWeapon;
    private WeaponData WEAPON_DATA;

    [SerializeField]
    private Image imaIcon;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Text txtValue;
    [SerializeField]
    private Text txtName;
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
    private GameObject objRay;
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
    /// Holds only a z rotation that drifts from zero; Update writes it to objRay each frame.
    /// </summary>
    private Vector3 vEuler;

    private void Awake()
    {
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
    }
    private void Update()
    {
        // The turn is 0.1 degrees per frame, so its speed depends on frame rate.
        vEuler.z -= 0.1f;
        objRay.transform.eulerAngles = vEuler;
    }

    public void Setup(TheEnumManager.WEAPON _weapon)
    {
        // There is no early return for an empty value here, unlike the shield card; each call
        // reloads the data from the manager.
        eWeapon = _weapon;
        WEAPON_DATA = TheWeaponManager.Instance.GetWeapon(eWeapon);
        imaIcon.sprite = WEAPON_DATA.sprWeapon;
        txtValue.text = WEAPON_DATA.DAMAGE_FOR_CHARACTER.ToString();
        txtName.text = WEAPON_DATA.strName;
        HandleUpdateInfo();
    }

    private void SetButton(Button _bu)
    {
        if (_bu == buChoose)
        {
            // The checks run in order and the first match wins; an owned weapon that is still
            // locked gets the level note instead of being equipped.
            if (WEAPON_DATA.ACTIVED && !WEAPON_DATA.UNLOCK)
            {
                Debug.Log("Not enought level2");
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                return;
            }
            else if (WEAPON_DATA.ACTIVED)
            {
                Debug.Log("ACTIVED");
                // Equipping sets the flag and posts both events, so subscribed cards redraw and
                // this one shows the ray and "EQUIPED".
                WEAPON_DATA.IS_CURRENT = true;
                TheEventManager.PostGameEvent_OnChangeOutfit();
                TheEventManager.PostGameEvent_OnUpdateInfo();
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_use_weapon);
                return;
            }
            else if (WEAPON_DATA.isNFT)
            {
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.buy_nft.ToString());
                return;
            }
            else if (WEAPON_DATA.UNLOCK || TheDataManager.Instance.eMode == TheDataManager.MODE.Debug)
            {
                if (TheDataManager.Instance.THE_DATA_PLAYER.iCoin < WEAPON_DATA.PRICE)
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
                // A level equal to LEVEL_UNLOCK is still too low; a higher level only plays a
                // sound and returns without opening the frame.
                if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM <= WEAPON_DATA.LEVEL_UNLOCK)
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
            // Only the unlocked-or-Debug path with enough coins gets here.
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            objBuyingFrame.SetActive(true);
        }
        else if (_bu == buBuy)
        {
            Buy();
        }
        // This is a separate check rather than part of the chain above; since the buttons are
        // distinct objects, at most one branch matches.
        if (_bu == buBack)
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
            objBuyingFrame.SetActive(false);
        }
    }

    public void Buy()
    {
        // No coin comparison happens here; for example, 500 coins and a price of 300 leave 200.
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin -= WEAPON_DATA.PRICE;
        WEAPON_DATA.ACTIVED = true;

        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        TheEventManager.PostGameEvent_OnUpdateInfo();
        // Setup reloads the data and redraws this card after the event has already redrawn the
        // subscribed cards.
        Setup(eWeapon);

        objBuyingFrame.SetActive(false);
    }

    private void HandleUpdateInfo()
    {
        // Every refresh closes an open buying frame.
        objBuyingFrame.SetActive(false);

        // Levels 1 and 2 and any level of 3 or more choose a badge; 0 or below hides it.
        if (WEAPON_DATA.proficiencyLevel == 1)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge1;
        }
        else if (WEAPON_DATA.proficiencyLevel == 2)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge2;
        }
        else if (WEAPON_DATA.proficiencyLevel >= 3)
        {
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge3;
        }
        else
        {
            imaBadge.gameObject.SetActive(false);
            imaBadge.sprite = null;
        }

        // The ray is switched off first and turned back on only for the equipped weapon.
        objRay.SetActive(false);

        if (WEAPON_DATA.ACTIVED)
        {
            if (WEAPON_DATA.isNFT)
            {
                imaTrack.sprite = spriTrackNFTYellow;
                imaNFTBadge.gameObject.SetActive(true);
            }
            else
            {
                imaNFTBadge.gameObject.SetActive(false);
                imaTrack.sprite = sprTrackYellow;
            }

            if (WEAPON_DATA.IS_CURRENT)
            {
                objRay.SetActive(true);
                txtPrice.text = "EQUIPED";
            }
            else if (WEAPON_DATA.isNFT && !WEAPON_DATA.UNLOCK)
            {
                txtPrice.text = "EQUIP";
            }
            else
            {
                txtPrice.text = "EQUIP";
            }
        }

        else if (WEAPON_DATA.isNFT)
        {
            imaTrack.sprite = spriTrackNFTBlue;
            imaNFTBadge.gameObject.SetActive(true);
            txtPrice.text = "NFT";
        }
        else
        {
            imaTrack.sprite = spriTrackBlue;
            imaNFTBadge.gameObject.SetActive(false);
            txtPrice.text = WEAPON_DATA.PRICE.ToString();
        }

        // The lock is derived from the player's level, not the unlock flag: level 6 against
        // LEVEL_UNLOCK 5 clears it, while level 5 keeps it.
        if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM > WEAPON_DATA.LEVEL_UNLOCK)
        {
            // White times 0 also zeroes alpha, so the lock image becomes transparent.
            imaLock.color = Color.white * 0f;
            imaIcon.color = Color.white;
            txtRequestLevel.text = "";
        }
        else
        {
            txtRequestLevel.text = "LVL " + WEAPON_DATA.LEVEL_UNLOCK;
            imaLock.color = Color.white;
            imaIcon.color = new Color(1f, 1f, 1f, 0.4f);
        }
    }

    private void OnEnable()
    {
        TheEventManager.OnUpdateInfo += HandleUpdateInfo;
    }
    private void OnDisable()
    {
        TheEventManager.OnUpdateInfo -= HandleUpdateInfo;
    }
}
