using UnityEngine;

/// <summary>
/// The player's character. Its health and defenses come from its base HP and the equipped armor,
/// shield and hat, read at start and on every outfit change.
/// </summary>
public class Character : MonoBehaviour
{
    public static Character Instance;

    public bool isDie;

    [SerializeField]
    private int iBaseHp = 100;

    public int ORIGINAL_HP { get; private set; }
    public int CURRENT_HP { get; set; }
    public float FACTOR_HP { get { return CURRENT_HP * 1f / ORIGINAL_HP; } }

    /// <summary>
    /// The equipped shield and hat, null when none is worn.
    /// </summary>
    public ShieldData SHIELD { get; private set; }
    public HatData HAT { get; private set; }
    public int DEFENSE_SHIELD { get; set; }
    public int DEFENSE_HAT { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        HandleChangeOutfit();
    }

    /// <summary>
    /// Takes the new gear with full health and defenses.
    /// </summary>
    private void HandleChangeOutfit()
    {
        DataPlayer _data = TheDataManager.Instance.THE_DATA_PLAYER;

        ORIGINAL_HP = iBaseHp;
        if (_data.CURRENT_ARMOR != TheEnumManager.ARMOR.none)
        {
            ORIGINAL_HP += TheWeaponManager.Instance.GetArmor(_data.CURRENT_ARMOR).iConfig_HP;
        }
        CURRENT_HP = ORIGINAL_HP;

        SHIELD = _data.SHIELD_IN_USE == TheEnumManager.SHIELD.none ? null : TheWeaponManager.Instance.GetShield(_data.SHIELD_IN_USE);
        HAT = _data.HAT_N_USE == TheEnumManager.HAT.none ? null : TheWeaponManager.Instance.GetHat(_data.HAT_N_USE);
        DEFENSE_SHIELD = SHIELD != null ? SHIELD.iConfig_BaseDefense : 0;
        DEFENSE_HAT = HAT != null ? HAT.iConfig_Headshot : 0;

        TheEventManager.PostGameEvent_OnUpdatePlayerHealth();
    }

    void OnEnable()
    {
        TheEventManager.OnChangeOutfit += HandleChangeOutfit;
    }

    void OnDisable()
    {
        TheEventManager.OnChangeOutfit -= HandleChangeOutfit;
    }
}
