/*
 * Runs one shop card for a consumable support item, chosen by the serialized eSupport. Start fills
 * the name, icon and description once. Each buy that the player can afford subtracts the price and
 * raises the item's stored count by one. Every OnUpdateInfo event redraws the count, the price and
 * the colors.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShopTrackSupport : MonoBehaviour
{
    public TheEnumManager.SUPPORT eSupport;
    [SerializeField]
    private Button buBuy;

    [SerializeField]
    private Text txtName;
    [SerializeField]
    private Image imaIcon;
    private Image imaTrack;
    [SerializeField]
    private Text txtValue;
    [SerializeField]
    private Text txtPrive;
    [SerializeField]
    private Text txtContent;

    private void Start()
    {
        // imaTrack is not serialized; it is the Image on this same GameObject, and it must be set
        // before HandleUpdateInfo recolors it.
        imaTrack = GetComponent<Image>();

        buBuy.onClick.AddListener(() =>
        {
            Buy();
        });

        imaIcon.sprite = TheWeaponManager.Instance.GetSupport(eSupport)._supportData.sprIcon;
        txtName.text = TheWeaponManager.Instance.GetSupport(eSupport)._supportData.strName;
        txtContent.text = TheWeaponManager.Instance.GetSupport(eSupport)._supportData.strContent;

        HandleUpdateInfo();
    }

    private void Buy()
    {
        var price = TheWeaponManager.Instance.GetSupport(eSupport)._supportData.iPrice;
        // Equal coins are enough: 100 coins and a price of 100 buy one item and leave 0.
        if (TheDataManager.Instance.THE_DATA_PLAYER.iCoin >= price)
        {
            TheDataManager.Instance.THE_DATA_PLAYER.iCoin -= price;
            int value = TheWeaponManager.Instance.GetSupport(eSupport)._supportData.GetCurrentValue();
            // The count is read and then written back plus one, e.g. 2 becomes 3.
            TheWeaponManager.Instance.GetSupport(eSupport)._supportData.SetValue(value + 1);
            TheEventManager.PostGameEvent_OnUpdateInfo();
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.sfx_coin);
        }
        else
        {
            TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_show_popup);
            TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
            Note.SetNote(Note.NOTE.not_enough_coin.ToString());
            Debug.Log("not enough coin");
        }
    }

    private void HandleUpdateInfo()
    {
        var _suData = TheWeaponManager.Instance.GetSupport(eSupport)._supportData;
        // Shows the current count followed by "+1", e.g. "3+1".
        txtValue.text = _suData.GetCurrentValue().ToString() + "+1";
        txtPrive.text = _suData.iPrice.ToString();

        // With none left, the card is grayed, the icon is slightly dimmed and the price turns
        // white; once owned, the price turns red.
        if (_suData.GetCurrentValue() <= 0)
        {
            imaIcon.color = Color.white * 0.9f;
            imaTrack.color = Color.gray;
            txtPrive.color = Color.white;
        }
        else
        {
            imaIcon.color = Color.white;
            imaTrack.color = Color.white;
            txtPrive.color = Color.red;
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
