/// <summary>
/// The game's events. Listeners subscribe in OnEnable and leave in OnDisable; posting with no
/// listener does nothing.
/// </summary>
public static class TheEventManager
{
    /// <summary>
    /// Events take no arguments, so a handler must read any state it needs, such as the player
    /// data, from elsewhere when it is called.
    /// </summary>
    public delegate void GameEvent();

    /// <summary>
    /// Being static, each event keeps its handlers across scene loads; a subscriber that never
    /// unsubscribes stays on the list after its scene is gone.
    /// </summary>
    public static event GameEvent OnUpdateInfo;
    public static event GameEvent OnChangeOutfit;
    public static event GameEvent OnGameWin;
    public static event GameEvent OnGameOver;
    public static event GameEvent OnShowPopup;
    public static event GameEvent OnHidePopup;
    public static event GameEvent OnUpdatePlayerHealth;
    public static event GameEvent OnLoadLevelDone;
    public static event GameEvent OnX2Coin;

    /// <summary>
    /// Handlers run in the order they subscribed; if one throws, the exception leaves the Post
    /// method and the handlers after it are not called.
    /// </summary>
    public static void PostGameEvent_OnUpdateInfo() { if (OnUpdateInfo != null) OnUpdateInfo(); }
    public static void PostGameEvent_OnChangeOutfit() { if (OnChangeOutfit != null) OnChangeOutfit(); }
    public static void PostGameEvent_OnGameWin() { if (OnGameWin != null) OnGameWin(); }
    public static void PostGameEvent_OnGameOver() { if (OnGameOver != null) OnGameOver(); }
    public static void PostGameEvent_OnShowPopup() { if (OnShowPopup != null) OnShowPopup(); }
    public static void PostGameEvent_OnHidePopup() { if (OnHidePopup != null) OnHidePopup(); }
    public static void PostGameEvent_OnUpdatePlayerHealth() { if (OnUpdatePlayerHealth != null) OnUpdatePlayerHealth(); }
    public static void PostGameEvent_OnLoadLevelDone() { if (OnLoadLevelDone != null) OnLoadLevelDone(); }
    public static void PostGameEvent_OnX2Coin() { if (OnX2Coin != null) OnX2Coin(); }
}
