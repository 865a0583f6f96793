/*
 * Drives one armor card in the shop. Setup looks up the armor's data by enum, fills in the name,
 * HP bonus, extra damage and icon, then calls HandleUpdateInfo to draw the parts that depend on
 * state: badge, track sprite, price or equip label, and lock. All four buttons go to SetButton,
 * which equips an owned armor, refuses with a note popup, or opens the buying frame whose Buy
 * button spends coins. Equip, buy and remove post OnUpdateInfo, which every enabled card receives
 * through its OnEnable subscription, so all cards repaint together.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopTrackArmor : MonoBehaviour
{
    #region Const container
    /// <summary>
    /// Kept so Buy can call Setup again for the same armor after the purchase.
    /// </summary>
    [SerializeField] private TheEnumManager.ARMOR eArmor;
    
    /// <summary>
    /// Set only by Setup, and read by every button handler and by HandleUpdateInfo, so Setup must
    /// run before the card handles any click or refresh.
    /// </summary>
    private ArmorData ARMOR_DATA;
    
    #endregion
    // ================================================================
    #region UI

    [SerializeField] private Image imaIcon;

    [SerializeField] private Text txtPrice, txtValue, txtName, txtDamageExtral;

    [SerializeField] private Text txtRequestLevel;
    
    /// <summary>
    /// Confirmation panel that holds the Buy and Back buttons. Choose opens it once the coin check
    /// passes, and Buy, Back and every HandleUpdateInfo close it.
    /// </summary>
    [SerializeField] private GameObject objBuyingFrame;

    [SerializeField] private Button buChoose, buBack, buBuy, buRemove;
    
    [SerializeField] private GameObject objRay;
    
    [SerializeField] private Image imaTrack;

    /// <summary>
    /// Yellow tracks mark owned armor and blue tracks unowned armor. The NFT pair replaces them
    /// when the armor is an NFT.
    /// </summary>
    [SerializeField] private Sprite spriTrackBlue, sprTrackYellow, spriTrackNFTBlue, spriTrackNFTYellow;
    [SerializeField] private Sprite spriBadge1, spriBadge2, spriBadge3;
    [SerializeField] private Image imaBadge;

    [SerializeField] private Image imaNFTBadge;
    
    [SerializeField] private Image imaLock;
    #endregion
    // ================================================================

    private void Awake() {
        // Each lambda passes its own button, so SetButton can tell the four apart by reference.
        buChoose.onClick.AddListener(() => { SetButton(buChoose); });
        buBack.onClick.AddListener(() => { SetButton(buBack); });
        buBuy.onClick.AddListener(() => { SetButton(buBuy); });
        buRemove.onClick.AddListener(() => { SetButton(buRemove); });
    }

    /// <summary>
    /// Accumulated rotation of the ray. Only its z angle ever changes.
    /// </summary>
    private Vector3 vEuler;
    
    private void Update()
    {
        // Turns 0.1 degrees per frame, unscaled by frame time, so at 60 frames per second the ray
        // spins 6 degrees a second clockwise.
        vEuler.z -= 0.1f;
        objRay.transform.eulerAngles = vEuler;
    }

    #region Setup, Set button
    /// <summary>
    /// For Choose, the checks run in order and each returning branch skips the rest. An owned but
    /// locked armor is refused, an owned one is equipped, an NFT shows the buy-NFT note, and
    /// otherwise the lock, price and level decide.
    /// </summary>
    private void SetButton(Button _bu){

        if(_bu == buChoose){
            // Owning the armor is not enough to equip it, because the level lock is checked first.
            if(ARMOR_DATA.ACTIVED == true && ARMOR_DATA.UNLOCK == false){
                Debug.Log("Not enought level2");
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                return;
            }
            if(ARMOR_DATA.ACTIVED == true){
                Debug.Log("ACTIVED");
                // Equipping only sets the current flag. The two events then let the outfit and
                // every card refresh, which moves the EQUIPED label and ray to this card.
                ARMOR_DATA.IS_CURRENT = true;
                TheEventManager.PostGameEvent_OnChangeOutfit();
                TheEventManager.PostGameEvent_OnUpdateInfo();
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_use_armor);
                return;
            }
            // NFT armor has no coin purchase here, so the buying frame never opens for it.
            if(ARMOR_DATA.isNFT == true){
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.buy_nft.ToString());
                return;
            }
            // Debug mode skips the lock and goes straight to the coin check. With 50 coins and a
            // price of 100 the note popup appears and the frame stays shut; with 100 coins the
            // code falls through and opens the frame.
            if(ARMOR_DATA.UNLOCK == true || TheDataManager.Instance.eMode == TheDataManager.MODE.Debug){
                if(TheDataManager.Instance.THE_DATA_PLAYER.iCoin < ARMOR_DATA.PRICE){
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_coin.ToString());
                    Debug.Log("Not ennough coin");
                    return;
                }
            }
            else{
                // The player's level must be strictly above LEVEL_UNLOCK: with level 5 and
                // LEVEL_UNLOCK 5 the note still shows. A higher level only plays a sound and
                // returns, without opening the frame.
                if(TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM <= ARMOR_DATA.LEVEL_UNLOCK){
                    Debug.Log("Not enought level");
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                    return;
                }
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
                return;
            }
            // Reached only when the armor is unlocked, or in Debug mode, and the player's coins
            // cover the price.
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
            objBuyingFrame.SetActive(true);
        }

        if(_bu == buBuy){
            Buy();
        }

        if(_bu == buBack){
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
            objBuyingFrame.SetActive(false); 
        }

        if(_bu == buRemove){
            Remove();
        }
    }
    
    /// <summary>
    /// Sets eArmor and ARMOR_DATA, which everything else reads, and writes the texts that do not
    /// change with ownership. Everything else is drawn by HandleUpdateInfo.
    /// </summary>
    public void Setup(TheEnumManager.ARMOR _armor){

        eArmor = _armor;
        ARMOR_DATA = TheWeaponManager.Instance.GetArmor(eArmor);

        txtName.text = ARMOR_DATA.strName;
        txtValue.text = "+" + ARMOR_DATA.iConfig_HP.ToString();
        txtDamageExtral.text = "+" + ARMOR_DATA.iConfig_DamageExtral.ToString() + "%";

        imaIcon.sprite = ARMOR_DATA.sprIcon;

        HandleUpdateInfo();
    }

    /// <summary>
    /// Subtracts the price with no coin check of its own. The check happens in SetButton before the
    /// frame holding this button opens.
    /// </summary>
    public void Buy(){
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin -= ARMOR_DATA.PRICE;

        ARMOR_DATA.ACTIVED = true;

        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        TheEventManager.PostGameEvent_OnUpdateInfo();
        // Setup reads the armor again from TheWeaponManager and repaints this card.
        Setup(eArmor); 

        objBuyingFrame.SetActive(false);
    }

    /// <summary>
    /// Clears only the current flag. The armor stays owned, so after the refresh the card shows
    /// EQUIP again.
    /// </summary>
    public void Remove(){
        ARMOR_DATA.IS_CURRENT = false;
        
        TheEventManager.PostGameEvent_OnChangeOutfit();
        TheEventManager.PostGameEvent_OnUpdateInfo(); 
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
    }
    
    /// <summary>
    /// Rebuilds every state-dependent visual from ARMOR_DATA. It also closes the buying frame, so a
    /// refresh raised by any card resets an open confirmation.
    /// </summary>
    private void HandleUpdateInfo(){
        objBuyingFrame.SetActive(false);

        // Levels 1 and 2 each get their own badge, 3 or more share the third, and 0 or below hides
        // the badge.
        if(ARMOR_DATA.proficiencyLevel == 1){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge1;
            
        }
        else if(ARMOR_DATA.proficiencyLevel == 2){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge2;
        }
        else if(ARMOR_DATA.proficiencyLevel >= 3){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge3;
        }
        else{
            imaBadge.gameObject.SetActive(false);
            imaBadge.sprite = null;
        }
        
        // Owned armor shows a yellow track and EQUIP or EQUIPED, plus Remove when equipped.
        // Unowned armor shows a blue track with the price, or NFT in place of a price.
        if(ARMOR_DATA.ACTIVED == true){
            if(ARMOR_DATA.isNFT == true){
                imaTrack.sprite = spriTrackNFTYellow;
                imaNFTBadge.gameObject.SetActive(true);
            }
            else{
                imaNFTBadge.gameObject.SetActive(false);
                imaTrack.sprite = sprTrackYellow;
            }
            if(ARMOR_DATA.IS_CURRENT == true){
                objRay.SetActive(true);
                txtPrice.text = "EQUIPED";
                buRemove.gameObject.SetActive(true);
            }
            else{
                objRay.SetActive(false);
                buRemove.gameObject.SetActive(false);
                txtPrice.text = "EQUIP";
            }
        }
        else{
            objRay.SetActive(false);
            buRemove.gameObject.SetActive(false);
            if(ARMOR_DATA.isNFT == true){
                imaTrack.sprite = spriTrackNFTBlue;
                imaNFTBadge.gameObject.SetActive(true);
                txtPrice.text = "NFT";
            }
            else{
                imaTrack.sprite = spriTrackBlue;
                imaNFTBadge.gameObject.SetActive(false);
                txtPrice.text = ARMOR_DATA.PRICE.ToString();
            }
        }
        
        if(ARMOR_DATA.UNLOCK == true){
            // White times 0 has alpha 0, so the lock image turns fully transparent while its
            // object stays active.
            imaLock.color = Color.white * 0;
            imaIcon.color = Color.white;
            txtRequestLevel.text = "";
        }
        else{
            imaLock.color = Color.white * 1;
            // A locked armor's icon is dimmed to 40% alpha, and the required level is shown.
            imaIcon.color = new Color(1, 1, 1, 0.4f);
            txtRequestLevel.text = "LVL " + ARMOR_DATA.LEVEL_UNLOCK.ToString();
        }
    }


    #endregion

    /// <summary>
    /// Subscribed only while enabled and removed in OnDisable, so hidden cards skip refreshes and
    /// the static event does not keep calling destroyed cards.
    /// </summary>
    private void OnEnable() {
        TheEventManager.OnUpdateInfo += HandleUpdateInfo;
    }
    
    private void OnDisable() {
        TheEventManager.OnUpdateInfo -= HandleUpdateInfo;
    }

}
