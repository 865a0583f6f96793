using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state, written by TheDataManager with JsonUtility, so everything kept is a
/// field. A new player is at level 1 with no coins and owns and uses only weapon_defaul.
/// </summary>
[System.Serializable]
public class DataPlayer
{
    public int iCoin;
    [SerializeField]
    private int iCurrentLevel = 1;
    /// <summary>
    /// The highest level reached; items unlock by it, so replaying a lower level keeps them.
    /// </summary>
    public int CURRENT_LEVEL_TO_UNLOCK_ITEM = 1;
    public int HIGH_SCORE;
    public TheEnumManager.GAME_MODE eGAME_MODE;

    public TheEnumManager.WEAPON WEAPON_IN_USE = TheEnumManager.WEAPON.weapon_defaul;
    public TheEnumManager.HAT HAT_N_USE;
    public TheEnumManager.SHIELD SHIELD_IN_USE;
    public TheEnumManager.ARMOR CURRENT_ARMOR;

    public List<TheEnumManager.WEAPON> LIST_WEAPON = new List<TheEnumManager.WEAPON> { TheEnumManager.WEAPON.weapon_defaul };
    public List<TheEnumManager.HAT> LIST_HAT = new List<TheEnumManager.HAT>();
    public List<TheEnumManager.SHIELD> LIST_SHIELD = new List<TheEnumManager.SHIELD>();
    public List<TheEnumManager.ARMOR> LIST_ARMOR = new List<TheEnumManager.ARMOR>();
    public List<UnitSupport> LIST_SUPPORT = new List<UnitSupport>();

    [System.Serializable]
    public class UnitSupport
    {
        public TheEnumManager.SUPPORT eSupport;
        public int iValue;
    }

    public int CURRENT_LEVEL
    {
        get { return iCurrentLevel; }
        set
        {
            iCurrentLevel = value;
            if (value > CURRENT_LEVEL_TO_UNLOCK_ITEM)
            {
                CURRENT_LEVEL_TO_UNLOCK_ITEM = value;
            }
        }
    }

    public void SetItemActive(TheEnumManager.WEAPON _item, bool _active) { SetOwned(LIST_WEAPON, _item, _active); }
    public void SetItemActive(TheEnumManager.HAT _item, bool _active) { SetOwned(LIST_HAT, _item, _active); }
    public void SetItemActive(TheEnumManager.SHIELD _item, bool _active) { SetOwned(LIST_SHIELD, _item, _active); }
    public void SetItemActive(TheEnumManager.ARMOR _item, bool _active) { SetOwned(LIST_ARMOR, _item, _active); }

    public bool IsItemActived(TheEnumManager.WEAPON _item) { return LIST_WEAPON.Contains(_item); }
    public bool IsItemActived(TheEnumManager.HAT _item) { return LIST_HAT.Contains(_item); }
    public bool IsItemActived(TheEnumManager.SHIELD _item) { return LIST_SHIELD.Contains(_item); }
    public bool IsItemActived(TheEnumManager.ARMOR _item) { return LIST_ARMOR.Contains(_item); }

    private static void SetOwned<T>(List<T> _list, T _item, bool _active)
    {
        if (!_active)
        {
            _list.Remove(_item);
        }
        else if (!_list.Contains(_item))
        {
            _list.Add(_item);
        }
    }

    /// <summary>
    /// The entry of that support; one with a count of 0 is added the first time it is asked for.
    /// </summary>
    public UnitSupport GetSupport(TheEnumManager.SUPPORT _support)
    {
        UnitSupport _unit = LIST_SUPPORT.Find(x => x.eSupport == _support);
        if (_unit == null)
        {
            _unit = new UnitSupport { eSupport = _support };
            LIST_SUPPORT.Add(_unit);
        }
        return _unit;
    }

    public void SetSupport(TheEnumManager.SUPPORT _support, int _value)
    {
        GetSupport(_support).iValue = _value;
    }
}
