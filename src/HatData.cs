using UnityEngine;
using TheAnswer;

/// <summary>
/// Hat item asset, in ArmorData's pattern: its state setters write the player data and save.
/// </summary>
[CreateAssetMenu(fileName = "New Hat")]
public class HatData : ScriptableObject
{
    public string strName;
    public TheEnumManager.HAT eHat;
    public Sprite sprIcon;
    [SerializeField]
    private int unlockLevel;
    [SerializeField]
    public bool isNFT;
    [SerializeField]
    public int proficiencyLevel;

    [Space(20)]
    public int iConfig_Headshot;
    public int iConfig_HpExtral;

    public bool ACTIVED
    {
        set
        {
            TheDataManager.Instance.THE_DATA_PLAYER.SetItemActive(eHat, value);
            TheDataManager.Instance.SaveDataPlayer();
        }
        get { return TheDataManager.Instance.THE_DATA_PLAYER.IsItemActived(eHat); }
    }

    public bool IS_CURRENT
    {
        set
        {
            // Clearing leaves no hat worn, even if another one was current.
            TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE = value ? eHat : TheEnumManager.HAT.none;
            TheDataManager.Instance.SaveDataPlayer();
        }
        get { return eHat == TheDataManager.Instance.THE_DATA_PLAYER.HAT_N_USE; }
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
        get { return GameMath.UNIT_PRICE_HAT_HEADSHOT * iConfig_Headshot; }
    }
}
