/*
 * Drives one hat card in the shop, in the same way as the armor card. Setup fetches the hat's
 * data, writes its name, headshot value, HP bonus and icon, and then draws the state through
 * HandleUpdateInfo. The four buttons feed SetButton, which can equip, refuse with a note, or open
 * a buying frame whose Buy spends coins. Every change posts OnUpdateInfo, so all enabled cards
 * repaint together.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopTrackHat : MonoBehaviour
{
    #region Const container
    /// <summary>
    /// Stored so Buy can call Setup again with the same hat.
    /// </summary>
    [SerializeField] private TheEnumManager.HAT eHat;
    
    /// <summary>
    /// Set only in Setup, and read by every click handler and by HandleUpdateInfo.
    /// </summary>
    private HatData HAT_DATA;
    
    #endregion
    // ================================================================
    #region UI

    [SerializeField] private Image imaIcon;

    [SerializeField] private Text txtPrice, txtValue, txtName, txtHpExtral;

    [SerializeField] private Text txtRequestLevel;
    
    /// <summary>
    /// Confirmation panel with the Buy and Back buttons. It opens after a passing coin check and
    /// closes on Buy, Back or any refresh.
    /// </summary>
    [SerializeField] private GameObject objBuyingFrame;

    [SerializeField] private Button buChoose, buBack, buBuy, buRemove;
    
    [SerializeField] private GameObject objRay;
    
    [SerializeField] private Image imaTrack;

    /// <summary>
    /// Yellow tracks are for owned hats and blue tracks for unowned ones, each with an NFT variant.
    /// </summary>
    [SerializeField] private Sprite spriTrackBlue, sprTrackYellow, spriTrackNFTBlue, spriTrackNFTYellow;

    [SerializeField] private Image imaLock;
    
    [SerializeField] private Sprite spriBadge1, spriBadge2, spriBadge3;
    [SerializeField] private Image imaBadge;
    
    [SerializeField] private Image imaNFTBadge;
    #endregion
    // ================================================================

    private void Awake() {
        // Each button passes itself, so SetButton can compare by reference.
        buChoose.onClick.AddListener(() => { SetButton(buChoose); });
        buBack.onClick.AddListener(() => { SetButton(buBack); });
        buBuy.onClick.AddListener(() => { SetButton(buBuy); });
        buRemove.onClick.AddListener(() => { SetButton(buRemove); });
    }

    private Vector3 vEuler;
    
    private void Update()
    {
        // At 0.1 degrees per frame the ray turns 6 degrees a second at 60 frames per second.
        vEuler.z -= 0.1f;
        objRay.transform.eulerAngles = vEuler;
    }

    #region Setup, Set button
    /// <summary>
    /// For Choose, the order matters: a locked owned hat is refused before the equip branch,
    /// equipping comes before the NFT and price checks, and only a passing coin check opens the
    /// buying frame.
    /// </summary>
    private void SetButton(Button _bu){

        if(_bu == buChoose){
            if(HAT_DATA.ACTIVED == true && HAT_DATA.UNLOCK == false){
                Debug.Log("Not enought level2");
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                return;
            }
            if(HAT_DATA.ACTIVED == true){
                HAT_DATA.IS_CURRENT = true;
                TheEventManager.PostGameEvent_OnChangeOutfit();
                TheEventManager.PostGameEvent_OnUpdateInfo();
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_use_hat);
                return;
            }
            // NFT hats show the buy-NFT note and never reach the coin purchase.
            if(HAT_DATA.isNFT == true){
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(Note.NOTE.buy_nft.ToString());
                return;
            }
            // Debug mode goes straight to the coin check. With 30 coins and a price of 80 the
            // not-enough-coin note shows; with 80 or more the code falls through to open the
            // frame.
            if(HAT_DATA.UNLOCK == true || TheDataManager.Instance.eMode == TheDataManager.MODE.Debug){
                if(TheDataManager.Instance.THE_DATA_PLAYER.iCoin < HAT_DATA.PRICE){
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_coin.ToString());
                    Debug.Log("Not ennough coin");
                    return;
                }
            }
            else{
                // The level must exceed LEVEL_UNLOCK: level 3 against LEVEL_UNLOCK 3 is still
                // refused. A passing level only plays a sound and returns, without opening the
                // frame.
                if(TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM <= HAT_DATA.LEVEL_UNLOCK){
                    Debug.Log("Not enought level");
                    TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                    Note.SetNote(Note.NOTE.not_enough_level_to_unlock.ToString());
                    TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);
                    return;
                }
                TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
                return;
            }
            // Reached only when the hat is unlocked, or in Debug mode, and the player has enough
            // coins.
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
    /// Setup returns early for HAT.none, leaving eHat and HAT_DATA unchanged. The headshot value is
    /// shown without a plus sign, unlike the HP bonus.
    /// </summary>
    public void Setup(TheEnumManager.HAT _hat){

        if(_hat == TheEnumManager.HAT.none)  return; 
        

        eHat = _hat;
        HAT_DATA = TheWeaponManager.Instance.GetHat(eHat);

        txtName.text = HAT_DATA.strName;
        txtValue.text = HAT_DATA.iConfig_Headshot.ToString();
        txtHpExtral.text = "+" + HAT_DATA.iConfig_HpExtral.ToString() + "%";

        imaIcon.sprite = HAT_DATA.sprIcon;

        HandleUpdateInfo();
    }

    /// <summary>
    /// Does no coin check itself and relies on SetButton having checked before opening the frame
    /// that contains Buy.
    /// </summary>
    public void Buy(){
        TheDataManager.Instance.THE_DATA_PLAYER.iCoin -= HAT_DATA.PRICE;
        HAT_DATA.ACTIVED = true;
        
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        TheEventManager.PostGameEvent_OnUpdateInfo();
        // Setup reads the hat again and repaints this card.
        Setup(eHat); 

        objBuyingFrame.SetActive(false);
    }

    /// <summary>
    /// Only clears the current flag. The hat stays owned and the card goes back to EQUIP.
    /// </summary>
    private void Remove(){
        HAT_DATA.IS_CURRENT = false;
        
        TheEventManager.PostGameEvent_OnChangeOutfit();
        TheEventManager.PostGameEvent_OnUpdateInfo(); 
        TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_back);
    }
    
    /// <summary>
    /// Redraws every state-dependent element from HAT_DATA. Closing the buying frame first means a
    /// refresh from any card cancels an open confirmation.
    /// </summary>
    private void HandleUpdateInfo(){
        objBuyingFrame.SetActive(false);
        // Badge choice: 1 and 2 get their own sprites, 3 or above shares the third, and anything
        // lower hides the badge.
        if(HAT_DATA.proficiencyLevel == 1){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge1;
            
        }
        else if(HAT_DATA.proficiencyLevel == 2){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge2;
        }
        else if(HAT_DATA.proficiencyLevel >= 3){
            imaBadge.gameObject.SetActive(true);
            imaBadge.sprite = spriBadge3;
        }
        else{
            imaBadge.gameObject.SetActive(false);
            imaBadge.sprite = null;
        }
        // Owned hats get the yellow track and EQUIP or EQUIPED, with Remove only when equipped.
        // Unowned hats get the blue track and the price, or NFT.
        if(HAT_DATA.ACTIVED == true){
            if(HAT_DATA.isNFT == true){
                imaTrack.sprite = spriTrackNFTYellow;
                imaNFTBadge.gameObject.SetActive(true);
            }
            else{
                imaNFTBadge.gameObject.SetActive(false);
                imaTrack.sprite = sprTrackYellow;
            }
            if(HAT_DATA.IS_CURRENT == true){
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
            if(HAT_DATA.isNFT == true){
                imaTrack.sprite = spriTrackNFTBlue;
                imaNFTBadge.gameObject.SetActive(true);
                txtPrice.text = "NFT";
            }
            else{
                imaTrack.sprite = spriTrackBlue;
                imaNFTBadge.gameObject.SetActive(false);
                txtPrice.text = HAT_DATA.PRICE.ToString();
            }
        }
        
        if(HAT_DATA.UNLOCK == true){
            // Multiplying white by 0 makes alpha 0, hiding the lock without deactivating it.
            imaLock.color = Color.white * 0;
            imaIcon.color = Color.white;
            txtRequestLevel.text = "";
        }
        else{
            imaLock.color = Color.white * 1;
            // Locked hats have their icon at 40% alpha and show the level needed.
            imaIcon.color = new Color(1, 1, 1, 0.4f);
            txtRequestLevel.text = "LVL " + HAT_DATA.LEVEL_UNLOCK.ToString();
        }
    }


    #endregion

    /// <summary>
    /// Paired with OnDisable, so only enabled cards react to OnUpdateInfo and the static event
    /// holds no disabled card.
    /// </summary>
    private void OnEnable() {
        TheEventManager.OnUpdateInfo += HandleUpdateInfo;
    }
    
    private void OnDisable() {
        TheEventManager.OnUpdateInfo -= HandleUpdateInfo;
    }

}
