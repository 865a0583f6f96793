using UnityEngine;
using TheAnswer;

/// <summary>
/// Weapon item asset, in ArmorData's pattern: its state setters write the player data and save.
/// </summary>
[CreateAssetMenu(fileName = "New Weapon")]
public class WeaponData : ScriptableObject
{
    public string strName;
    public TheEnumManager.WEAPON eWeapon;
    public Sprite sprIcon;
    public Sprite sprWeapon;
    [SerializeField]
    private int unlockLevel;
    [SerializeField]
    public bool isNFT;
    [SerializeField]
    public int proficiencyLevel;

    [Space(20)]
    public int DAMAGE_FOR_CHARACTER;

    public bool ACTIVED
    {
        set
        {
            TheDataManager.Instance.THE_DATA_PLAYER.SetItemActive(eWeapon, value);
            TheDataManager.Instance.SaveDataPlayer();
        }
        get { return TheDataManager.Instance.THE_DATA_PLAYER.IsItemActived(eWeapon); }
    }

    public bool IS_CURRENT
    {
        set
        {
            // Clearing falls back to the default weapon: the player always holds one.
            TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE = value ? eWeapon : TheEnumManager.WEAPON.weapon_defaul;
            TheDataManager.Instance.SaveDataPlayer();
        }
        get { return eWeapon == TheDataManager.Instance.THE_DATA_PLAYER.WEAPON_IN_USE; }
    }

    public bool UNLOCK
    {
        get { return TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM - 1 >= LEVEL_UNLOCK; }
    }

    /// <summary>
    /// Lowered by proficiency as for armor: two thirds at 1, a third at 2, 0 from 3.
    /// </summary>
    public int LEVEL_UNLOCK
    {
        get
        {
            if (proficiencyLevel == 1) return unlockLevel * 2 / 3;
            if (proficiencyLevel == 2) return unlockLevel / 3;
            if (proficiencyLevel >= 3) return 0;
            return unlockLevel;
        }
    }

    public int PRICE
    {
        get { return GameMath.UNIT_PRICE_WEAPON_DAMAGE * DAMAGE_FOR_CHARACTER; }
    }
}
