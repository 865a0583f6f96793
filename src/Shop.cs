using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    [Space(20)]

    [SerializeField]
    private Button buClose;

    [SerializeField]
    private GameObject m_WeaponCard, m_ArmorCard, m_HatCard, m_ShieldCard;
    [SerializeField]
    private Transform tranWeapons, tranArmors, tranHats, tranShields;

    /// <summary>
    /// Makes one gear card per item of the character, named after the item; the support and pack
    /// cards are placed by the scene.
    /// </summary>
    void Start()
    {
        buClose.onClick.AddListener(delegate { SetButton(buClose); });

        CharacterData _character = TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character);
        foreach (TheEnumManager.WEAPON _item in _character._LIST_CONFIG_WEAPON)
            AddCard(m_WeaponCard, tranWeapons, _item).GetComponent<ShopTrackWeapon>().Setup(_item);
        foreach (TheEnumManager.ARMOR _item in _character.LIST_CONFIG_ARMOR)
            AddCard(m_ArmorCard, tranArmors, _item).GetComponent<ShopTrackArmor>().Setup(_item);
        foreach (TheEnumManager.HAT _item in _character.LIST_CONFIG_HAT)
            AddCard(m_HatCard, tranHats, _item).GetComponent<ShopTrackHat>().Setup(_item);
        foreach (TheEnumManager.SHIELD _item in _character.LIST_CONFIG_SHIELD)
            AddCard(m_ShieldCard, tranShields, _item).GetComponent<ShopTrackShield>().Setup(_item);
    }

    private GameObject AddCard(GameObject _prefab, Transform _parent, object _item)
    {
        GameObject _card = Instantiate(_prefab, _parent);
        _card.name = _item.ToString();
        return _card;
    }

    /// <summary>
    /// The close button plays the back click and hides the shop popup.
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
