/// <summary>
/// The state of the current run, held by MainCode_Gameplay.
/// </summary>
[System.Serializable]
public class GameManager
{
    public enum GAME_STATUS { loading, playing, gameover, victory }

    public GAME_STATUS eStatus;

    public void SetStatus(GAME_STATUS _status)
    {
        eStatus = _status;
    }

    public bool IsCurrent(GAME_STATUS _status)
    {
        return eStatus == _status;
    }
}
