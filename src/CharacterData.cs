using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable character: the items it can use (the shop's cards and the account check) and its
/// prefab, found at "Prefabs/" plus the enum's name.
/// </summary>
[CreateAssetMenu(fileName = "New Character")]
public class CharacterData : ScriptableObject
{
    public TheEnumManager.KIND_OF_CHARACTER eCharacter;
    public List<TheEnumManager.WEAPON> _LIST_CONFIG_WEAPON;
    public List<TheEnumManager.HAT> LIST_CONFIG_HAT;
    public List<TheEnumManager.SHIELD> LIST_CONFIG_SHIELD;
    public List<TheEnumManager.ARMOR> LIST_CONFIG_ARMOR;

    public GameObject GetPrefab()
    {
        return Resources.Load<GameObject>("Prefabs/" + eCharacter.ToString());
    }
}
