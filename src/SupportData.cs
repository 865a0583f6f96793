using UnityEngine;

/// <summary>
/// Support item asset; the player's count of it lives in the player data.
/// </summary>
[CreateAssetMenu(fileName = "New Support")]
public class SupportData : ScriptableObject
{
    public TheEnumManager.SUPPORT eSupport;
    public Sprite sprIcon;
    public string strName;
    public string strContent;
    public int iPrice;

    public int GetCurrentValue()
    {
        return TheDataManager.Instance.THE_DATA_PLAYER.GetSupport(eSupport).iValue;
    }

    public void SetValue(int _value)
    {
        TheDataManager.Instance.THE_DATA_PLAYER.SetSupport(eSupport, _value);
        TheDataManager.Instance.SaveDataPlayer();
    }
}
