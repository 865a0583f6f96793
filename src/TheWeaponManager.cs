/*
 * Only the first instance to wake survives scene loads and fills the six arrays, each from its own
 * Resources folder; a later copy destroys itself before loading anything. Each lookup scans the
 * matching array for the asset whose enum field equals the key. Supports come back wrapped in a
 * UnitSupport, so callers reach the asset through its _supportData field.
 */
using System;
using UnityEngine;

/// <summary>
/// Loads the item assets from Resources once and hands them out by enum. The assets are shared:
/// a change made through one (proficiencyLevel) is seen by every caller.
/// </summary>
public class TheWeaponManager : MonoBehaviour
{
    public static TheWeaponManager Instance;

    public class UnitSupport
    {
        public SupportData _supportData;
    }

    private WeaponData[] LIST_WEAPON;
    private HatData[] LIST_HAT;
    private ShieldData[] LIST_SHIELD;
    private ArmorData[] LIST_ARMOR;
    private UnitSupport[] LIST_SUPPORT;
    private CharacterData[] LIST_CHARACTER;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        LIST_WEAPON = Resources.LoadAll<WeaponData>("Weapons");
        LIST_HAT = Resources.LoadAll<HatData>("Hats");
        LIST_SHIELD = Resources.LoadAll<ShieldData>("Shields");
        LIST_ARMOR = Resources.LoadAll<ArmorData>("Armors");
        // The wrappers are built once here, so every GetSupport call for the same key returns the
        // same wrapper object.
        LIST_SUPPORT = Array.ConvertAll(Resources.LoadAll<SupportData>("Supports"), x => new UnitSupport { _supportData = x });
        LIST_CHARACTER = Resources.LoadAll<CharacterData>("Characters");
    }

    public CharacterData GetCharacterData(TheEnumManager.KIND_OF_CHARACTER _character)
    {
        return Array.Find(LIST_CHARACTER, x => x.eCharacter == _character);
    }

    public WeaponData GetWeapon(TheEnumManager.WEAPON _weapon)
    {
        // Array.Find gives null when no loaded asset carries that enum value, and the first match
        // when two assets share one; the other getters behave the same way.
        return Array.Find(LIST_WEAPON, x => x.eWeapon == _weapon);
    }

    public HatData GetHat(TheEnumManager.HAT _hat)
    {
        return Array.Find(LIST_HAT, x => x.eHat == _hat);
    }

    public ShieldData GetShield(TheEnumManager.SHIELD _shield)
    {
        return Array.Find(LIST_SHIELD, x => x.eShield == _shield);
    }

    public ArmorData GetArmor(TheEnumManager.ARMOR _armor)
    {
        return Array.Find(LIST_ARMOR, x => x.eArmor == _armor);
    }

    public UnitSupport GetSupport(TheEnumManager.SUPPORT _support)
    {
        return Array.Find(LIST_SUPPORT, x => x._supportData.eSupport == _support);
    }
}
