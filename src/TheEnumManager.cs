/// <summary>
/// The game's shared enums. Saved data and the data files hold them as numbers.
/// </summary>
public static class TheEnumManager
{
    public enum ARMOR { none, armor_1, armor_2, armor_5, armor_6 }

    public enum HAT { none, hat_1, hat_3, hat_5, hat_7, hat_8 }

    public enum SHIELD { none, shield_1, shield_3, shield_5, shield_7, shield_8 }

    public enum WEAPON { weapon_defaul, weapon_1, weapon_3, weapon_6, weapon_9, weapon_12, weapon_13, weapon_14 }

    public enum SUPPORT { supper_arrow, freeze, more_hp, shield }

    public enum IAP_PACKAGE { watch_ad, pack_FreeCoin, pack_1 }

    public enum GAME_MODE { campain, nightmare }

    public enum KIND_OF_CHARACTER { character }

    public enum POOL { effect_text_score }

    /// <summary>
    /// The value is the points MainCode_Gameplay.SetScore adds for the hit.
    /// </summary>
    public enum SCORE { body = 10, headshot = 20 }

    public enum COLLIDER { arrow }

    public enum KIND_OF_ITEM_STRONG { normal, strong }
}
