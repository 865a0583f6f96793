using UnityEngine;

/// <summary>
/// Keeps the player data across scenes: loaded from PlayerPrefs "DataPlayer" on wake, written back
/// by SaveDataPlayer. The InAppPurchaseManager sits on the same object.
/// </summary>
public class TheDataManager : MonoBehaviour
{
    public static TheDataManager Instance;

    public enum MODE { Normal, Debug }

    /// <summary>
    /// Debug lets the shop sell items still locked by level.
    /// </summary>
    public MODE eMode;

    public DataPlayer THE_DATA_PLAYER;

    public InAppPurchaseManager m_IapMananger;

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

        string _json = PlayerPrefs.GetString("DataPlayer");
        THE_DATA_PLAYER = _json == "" ? new DataPlayer() : JsonUtility.FromJson<DataPlayer>(_json);
        m_IapMananger = GetComponent<InAppPurchaseManager>();
    }

    public void SaveDataPlayer()
    {
        PlayerPrefs.SetString("DataPlayer", JsonUtility.ToJson(THE_DATA_PLAYER));
        PlayerPrefs.Save();
    }
}
