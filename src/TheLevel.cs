using UnityEngine;

/// <summary>
/// On the level prefab: the run's score; starting it sets the game playing.
/// </summary>
public class TheLevel : MonoBehaviour
{
    public static TheLevel Instance;

    public int iPlayerScore;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        MainCode_Gameplay.Instance.GAME_MANAGER.SetStatus(GameManager.GAME_STATUS.playing);
        TheEventManager.PostGameEvent_OnLoadLevelDone();
    }

    /// <summary>
    /// True while an arrow is still in play (only active objects are found).
    /// </summary>
    public bool CheckArrowAlive()
    {
        foreach (TheCollider _collider in FindObjectsOfType<TheCollider>())
        {
            if (_collider.eCollider == TheEnumManager.COLLIDER.arrow) return true;
        }
        return false;
    }
}
