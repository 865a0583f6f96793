/// <summary>
/// The player's touch, driven by MainCode_Gameplay. A shown popup stops drawing;
/// MainCode_Gameplay.HandleBug1 gives it back once no popup shows.
/// </summary>
[System.Serializable]
public class PlayerInput
{
    public bool bAllowDraw;

    public void Init()
    {
        bAllowDraw = true;
    }

    public void OnEnable()
    {
        TheEventManager.OnShowPopup += HandleShowPopup;
    }

    public void OnDisable()
    {
        TheEventManager.OnShowPopup -= HandleShowPopup;
    }

    private void HandleShowPopup()
    {
        bAllowDraw = false;
    }

    /// <summary>
    /// While drawing is not allowed a touch is dropped.
    /// </summary>
    public void Update()
    {
        if (!bAllowDraw)
        {
            MainCode_Gameplay.Instance.IsShotTouching = false;
        }
    }
}
