/*
 * Holds the configuration of one armor item as a Unity asset and exposes per-player state for it
 * through properties that read and write the shared player data, saving after each write. Its
 * unlock level is scaled down by proficiency, and its price grows linearly with its configured HP.
 */
using UnityEngine;
using TheAnswer;

[CreateAssetMenu(fileName = "New Armor")]
public class ArmorData : ScriptableObject
{
    public string strName;
    public TheEnumManager.ARMOR eArmor;
    public TheEnumManager.KIND_OF_ITEM_STRONG eStrong;
    public Sprite sprIcon;
    public Sprite sprArmor;
    public Sprite sprCloak;
    [SerializeField]
    private int unlockLevel;
    [SerializeField]
    public bool isNFT;
    [SerializeField]
    public int proficiencyLevel;

    [Space(20)]
    public int iConfig_HP;
    public int iConfig_DamageExtral;

    /// <summary>
    /// Each assignment writes the flag for eArmor and saves immediately, so setting it in a loop
    /// saves once per assignment.
    /// </summary>
    public bool ACTIVED 
    {
        set 
        {
            TheDataManager.Instance.THE_DATA_PLAYER.SetItemActive(eArmor, value);
            TheDataManager.Instance.SaveDataPlayer();
        }
        get
        {
            return TheDataManager.Instance.THE_DATA_PLAYER.IsItemActived(eArmor);
        }
    }

    public bool IS_CURRENT
    {
        set
        {
            if (value)
            {
                TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR = eArmor;
            }
            else 
            {
                // Assigning false writes none whichever armor is current, so it also clears
                // another armor's selection.
                TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR = TheEnumManager.ARMOR.none;
            }

            TheDataManager.Instance.SaveDataPlayer();
        }
        get 
        {
            if (eArmor == TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_ARMOR)
            {
                return true;
            }
            return false;
        }
    }

    public bool UNLOCK
    {
        get 
        {
            // True once the unlock progress minus one reaches LEVEL_UNLOCK: with LEVEL_UNLOCK 6
            // the progress must be at least 7, and with 0 at least 1.
            if (TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL_TO_UNLOCK_ITEM - 1 >= LEVEL_UNLOCK)
            {
                return true;
            }
            return false;
        }
    }

    public int LEVEL_UNLOCK 
    {
        get 
        {
            // by Proficiency 
            if (proficiencyLevel == 1)
            {
                // Multiplies before dividing in integers: unlockLevel 10 gives 6 here, 3 at
                // proficiency 2, 0 from 3 up, and 10 for any other value such as 0.
                return unlockLevel * 2 / 3;
            }
            else if (proficiencyLevel == 2) 
            {
                return unlockLevel / 3;
            }
            else if (proficiencyLevel >= 3)
            {
                return 0;
            }

            return unlockLevel;
        }
    }

    public int PRICE
    {
        get
        {
            return GameMath.UNIT_PRICE_ARMOR_HP * iConfig_HP;
        }
    }
}
