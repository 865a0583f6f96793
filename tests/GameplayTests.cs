using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Counts OnEnable calls, so a test can tell how many times a label was switched back on.
    /// </summary>
    class EnableCount : MonoBehaviour { public int n; void OnEnable() => n++; }

    static MainCode_Gameplay Main => MainCode_Gameplay.Instance;
    /// <summary>
    /// Uses activeSelf, not activeInHierarchy, so a popup counts as shown even while its parent is
    /// inactive.
    /// </summary>
    static bool Shown(TheUiManager.POP_UP p) => TheUiManager.Instance.transform.Find(p.ToString()).gameObject.activeSelf;
    static bool Root(string name) => Host.Roots.Exists(g => g.name == name);
    static float Fill(string bar) => World.Find("Gameplay/" + bar + "/imaFill").GetComponent<Image>().fillAmount;

    /// <summary>
    /// Runs four frames after the click before any assertion reads the new level.
    /// </summary>
    static void Play(string mode = "Menu/buCampain")
    {
        TestWorld.Click(mode);
        for (int i = 0; i < 4; i++) Host.Frame();
    }

    /// <summary>
    /// Steps in 0.1 s until objRay exists or max seconds pass, so 6f allows at most 60 steps. A
    /// timeout returns without failing, and the assertions that follow report it.
    /// </summary>
    static void RunUntilRay(float max)
    {
        for (float t = 0; World.Find("PopupCanvas/victory/objRay") == null && t < max; t += 0.1f) Host.Run(0.1f);
    }

    /// <summary>
    /// The holder is deactivated first, so the new object becomes inactive in hierarchy when
    /// parented. Components added to it later through World.Add are therefore not woken by
    /// AddComponent.
    /// </summary>
    static GameObject Prefab(string name, string path)
    {
        var holder = new GameObject("holder");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);
        var go = new GameObject(name);
        go.transform.SetParent(holder.transform);
        Host.RegisterAsset(path, go);
        return go;
    }

    [Fact]
    public void Start_of_a_level()
    {
        // Level 10 has no registered level asset, and the test expects the Level_Defaul root, full
        // HP 100/100, and empty shield, hat and enemy bars.
        TestWorld.Boot();
        TestWorld.Player.CURRENT_LEVEL = 10;
        Play();

        Assert.Equal("character", Character.Instance.name);
        Assert.True(Root("bg_0") && Root("Level_Defaul"));
        Assert.Equal(GameManager.GAME_STATUS.playing, Main.GAME_MANAGER.eStatus);
        Assert.Equal("SCORE: 0", TestWorld.Text("Gameplay/txtScore"));
        Assert.Equal("LEVEL 10", TestWorld.Text("Gameplay/txtLevel"));
        Assert.Equal("100/100", TestWorld.Text("Gameplay/m_HpBar/txtValue"));
        Assert.Equal("0", TestWorld.Text("Gameplay/m_ShieldBar/txtValue"));
        Assert.Equal("0", TestWorld.Text("Gameplay/m_HatBar/txtValue"));
        Assert.Equal(0f, Fill("m_EnemyBar"));
    }

    [Fact]
    public void Level_background_and_bars_follow_level_mode_and_gear()
    {
        TestWorld.Boot();
        TestWorld.Player.CURRENT_LEVEL = 125;
        TestWorld.Player.SHIELD_IN_USE = TheEnumManager.SHIELD.shield_3;
        TestWorld.Player.HAT_N_USE = TheEnumManager.HAT.hat_3;
        TestWorld.Player.CURRENT_ARMOR = TheEnumManager.ARMOR.armor_2;
        // Registers Levels/Level_125 as an asset carrying a TheLevel component.
        World.Add<TheLevel>(Prefab("Level_125", "Levels/Level_125"));
        // Registers bg_2 as null and bg_02 as a prefab, so the bg_02 root asserted below shows
        // which of the two names level 125 loads.
        Host.RegisterAsset("Bgs/bg_2", null);
        Prefab("bg_02", "Bgs/bg_02");
        Play();

        Assert.True(Root("Level_125") && Root("bg_02"));
        // Expected maxima with armor_2, shield_3 and hat_3 equipped are 130 HP, 30 shield and 15
        // hat.
        Assert.Equal("130/130", TestWorld.Text("Gameplay/m_HpBar/txtValue"));
        Assert.Equal("30/30", TestWorld.Text("Gameplay/m_ShieldBar/txtValue"));
        Assert.Equal("15/15", TestWorld.Text("Gameplay/m_HatBar/txtValue"));

        Character.Instance.CURRENT_HP = 65;
        Character.Instance.DEFENSE_SHIELD = 12;
        TheEventManager.PostGameEvent_OnUpdatePlayerHealth();
        Assert.Equal("65/130", TestWorld.Text("Gameplay/m_HpBar/txtValue"));
        Assert.Equal("12/30", TestWorld.Text("Gameplay/m_ShieldBar/txtValue"));
        // 65/130 gives exactly 0.5. 12/30 is compared to 3 decimals because 0.4 has no exact float
        // value.
        Assert.Equal(0.5f, Fill("m_HpBar"));
        Assert.Equal(0.4f, Fill("m_ShieldBar"), 3);

        // Two frames let the Menu scene load. Nightmare mode is then expected to use the default
        // level even though Level_125 is registered.
        TheUiManager.Instance.LoadScene(TheUiManager.SCENE.Menu);
        Host.Frame();
        Host.Frame();
        Play("Menu/buNightmare");
        Assert.True(Root("Level_Defaul"));
        Assert.False(Root("Level_125"));
    }

    [Fact]
    public void In_play_damage_score_labels_animations_and_touch()
    {
        TestWorld.Boot();
        Play();
        var pool = TheObjectPoolingManager.Instance.GetObjectPooling(TheEnumManager.POOL.effect_text_score).LIST_OBJECT;
        Main.SetTextDamage(25, new Vector2(3, 4));
        Main.SetTextDamage(7, new Vector2(3, 4));
        // Two entries show that each SetTextDamage call took its own pooled object.
        Assert.Equal(2, pool.Count);
        Assert.Equal("-25", pool[0].GetComponentInChildren<TextMesh>().text);
        var p = pool[0].transform.position;
        // The label must lie within distance 1 of (3, 4). The 0.0001 margin absorbs float
        // rounding.
        Assert.True((p.x - 3) * (p.x - 3) + (p.y - 4) * (p.y - 4) <= 1.0001f);

        Main.SetScore(TheEnumManager.SCORE.body);
        Main.SetScore(TheEnumManager.SCORE.headshot);
        // A body hit followed by a headshot must total 30.
        Assert.Equal("SCORE: 30", TestWorld.Text("Gameplay/txtScore"));

        var label = World.Find("Gameplay/objHeadshot").AddComponent<EnableCount>();
        Main.ShowHeadshotLable();
        // n counts every OnEnable since AddComponent, so the expected 2 includes any call made
        // while the component was added, not only the one from ShowHeadshotLable.
        Assert.Equal(2, label.n);

        var item = Host.Roots.Find(g => g.name == "ItemText").GetComponent<ItemText>();
        item.Show(12, TheWeaponManager.Instance.GetShield(TheEnumManager.SHIELD.shield_3));
        Assert.Equal("12/30", item.GetComponentInChildren<TextMesh>().text);

        var anim = Character.Instance.GetComponent<AnimationManager>();
        anim.GetAnimation("shoot").Play();
        anim.GetAnimation("walk").Play();

        // Clicking the Gameplay canvas itself is expected to register as a shooting touch.
        TestWorld.Click("Gameplay");
        Assert.True(Main.IsShotTouching);

        // Timeline: the item is shown at 0 s and shown again at 1 s. It is still active at 1.7 s
        // and inactive by 2.6 s, so the second Show restarts its display time.
        Host.Run(1f);
        Assert.True(item.gameObject.activeSelf);
        item.Show(5, TheWeaponManager.Instance.GetHat(TheEnumManager.HAT.hat_3));
        Assert.Equal("5/15", item.GetComponentInChildren<TextMesh>().text);
        Host.Run(0.7f);
        Assert.True(item.gameObject.activeSelf);
        Assert.False(pool[0].activeSelf);
        Assert.False(anim.GetAnimation("shoot").bIsPlaying);
        Assert.True(anim.GetAnimation("walk").bIsPlaying);
        anim.GetAnimation("walk").Stop();
        Assert.False(anim.GetAnimation("walk").bIsPlaying);
        Main.SetTextDamage(3, new Vector2(0, 0));
        // The third damage text reuses a hidden pooled object instead of growing the pool.
        Assert.Equal(2, pool.Count);
        Host.Run(0.9f);
        Assert.False(item.gameObject.activeSelf);
    }

    [Fact]
    public void Pause_stops_time_and_drawing_until_no_popup_shows()
    {
        TestWorld.Boot();
        Play();
        TestWorld.Click("Gameplay/buPause");
        Assert.True(Shown(TheUiManager.POP_UP.pause));
        Assert.Equal(0f, Time.timeScale);
        TestWorld.Click("Gameplay");
        Assert.False(Main.IsShotTouching);

        // The note popup stays open while pause is resumed, so time and drawing are expected to
        // stay stopped.
        TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
        TestWorld.Click("PopupCanvas/pause/buResume");
        Host.Run(1.1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Main.m_PlayerInput.bAllowDraw);

        TestWorld.Click("PopupCanvas/note/buBack");
        // Closing the last popup restores timeScale to 1. The 1.1 s wait comes before input is
        // expected to count as a shot again.
        Assert.Equal(1f, Time.timeScale);
        Host.Run(1.1f);
        TestWorld.Click("Gameplay");
        Assert.True(Main.IsShotTouching);
    }

    [Fact]
    public void Game_over_after_two_seconds_once_then_continue()
    {
        TestWorld.Boot();
        Play();
        int shows = 0;
        TheEventManager.GameEvent count = () => shows++;
        // OnShowPopup is static, so the handler is removed before the assertions and no count
        // leaks into other tests.
        TheEventManager.OnShowPopup += count;
        TheEventManager.PostGameEvent_OnGameOver();
        // The game over is posted twice, but shows must end at 1: the duplicate must not produce a
        // second popup.
        TheEventManager.PostGameEvent_OnGameOver();
        // The popup must still be hidden at 1.8 s and shown by 2.2 s.
        Host.Run(1.8f);
        Assert.False(Shown(TheUiManager.POP_UP.gameover));
        Host.Run(0.4f);
        TheEventManager.OnShowPopup -= count;
        Assert.True(Shown(TheUiManager.POP_UP.gameover));
        Assert.Equal(1, shows);
        Assert.Equal(GameManager.GAME_STATUS.gameover, Main.GAME_MANAGER.eStatus);

        var old = Character.Instance;
        TestWorld.Click("PopupCanvas/gameover/buContinue");
        Assert.Equal("Click OK button to continue!", TestWorld.Text("PopupCanvas/note/txtContent"));
        TestWorld.Click("PopupCanvas/note/buDone");
        // The old reference is kept, but Object's == overload reports it equal to null once the
        // character is destroyed.
        Assert.True(old == null);
        Assert.Equal(GameManager.GAME_STATUS.playing, Main.GAME_MANAGER.eStatus);
        Assert.False(TheUiManager.Instance.isShowing());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Win_waits_for_arrows_then_shows_victory()
    {
        TestWorld.Boot();
        Play();
        var arrow = new GameObject("arrow");
        // An active object with an arrow collider holds back the victory popup. Deactivating it at
        // 1.5 s lets victory show within the next 1.5 s.
        arrow.AddComponent<TheCollider>().eCollider = TheEnumManager.COLLIDER.arrow;
        TheEventManager.PostGameEvent_OnGameWin();
        Host.Run(1.5f);
        Assert.False(Shown(TheUiManager.POP_UP.victory));

        arrow.SetActive(false);
        Host.Run(1.5f);
        Assert.True(Shown(TheUiManager.POP_UP.victory));
    }

    [Fact]
    public void Win_of_a_dead_character_is_a_game_over()
    {
        TestWorld.Boot();
        Play();
        Character.Instance.isDie = true;
        TheEventManager.PostGameEvent_OnGameWin();
        // isDie set before the win must turn the result into a game over within 2.4 s.
        Host.Run(2.4f);
        Assert.True(Shown(TheUiManager.POP_UP.gameover));
        Assert.False(Shown(TheUiManager.POP_UP.victory));
    }

    [Fact]
    public void Victory_pays_counts_offers_and_leads_on()
    {
        TestWorld.Boot();
        TestWorld.Player.CURRENT_LEVEL = 9;
        Play();
        TheLevel.Instance.iPlayerScore = 50;
        var level = TheLevel.Instance;
        TheEventManager.PostGameEvent_OnGameWin();
        Host.Run(1.3f);
        Assert.True(Shown(TheUiManager.POP_UP.victory));
        // The saved level already advances to 10, while the popup still shows the finished level
        // 9.
        Assert.Equal(10, TestWorld.Player.CURRENT_LEVEL);
        Assert.Equal("LEVEL 9", TestWorld.Text("PopupCanvas/victory/txtLevel"));
        Assert.Equal("SCORE: 50", TestWorld.Text("PopupCanvas/victory/txtScore"));
        // Reads the coins straight from the saved DataPlayer JSON in PlayerPrefs.
        Assert.Equal(5, JsonUtility.FromJson<DataPlayer>(PlayerPrefs.GetString("DataPlayer")).iCoin);
        Assert.Null(World.Find("PopupCanvas/victory/buWatchAds"));
        TestWorld.Click("PopupCanvas/victory/buContinue");
        // These clicks come before the reward animation ends, and the level is expected to stay
        // the same object, so neither button acts yet.
        TestWorld.Click("PopupCanvas/victory/buMenu");
        Assert.True(TheLevel.Instance == level);

        RunUntilRay(6f);
        Assert.Equal("BEST: 50", TestWorld.Text("PopupCanvas/victory/txtBest"));
        Assert.Equal("+5", TestWorld.Text("PopupCanvas/victory/txtCoinGift"));
        Assert.True(World.Find("PopupCanvas/victory/objHighscoreIcon") != null);
        Assert.True(Shown(TheUiManager.POP_UP.rate));
        TestWorld.Click("PopupCanvas/victory/buWatchAds");
        TestWorld.Click("PopupCanvas/note/buDone");
        Assert.Equal(10, TestWorld.Player.iCoin);
        // Watching the rewarded ad raises the gift from +5 to +10 and the coins to 10.
        Assert.Equal("+10", TestWorld.Text("PopupCanvas/victory/txtCoinGift"));

        var err = Console.Error;
        var ads = new StringWriter();
        // Debug.Log writes to standard error in this engine, so capturing it shows whether an
        // interstitial ran. The finally block restores the stream even when an assertion fails.
        Console.SetError(ads);
        try
        {
            TestWorld.Click("PopupCanvas/victory/buContinue");
            Assert.Contains("interstitial shown", ads.ToString());
            Assert.Equal("LEVEL 10", TestWorld.Text("Gameplay/txtLevel"));

            // Finishing level 2 with no rewarded ad ready: no offer, no rate, no interstitial.
            TestWorld.Player.CURRENT_LEVEL = 2;
            // Clears the private rewarded ad field so no rewarded ad is ready.
            World.Set(TheAdsManager.Instance, "m_RewardedAd", null);
            TheEventManager.PostGameEvent_OnGameWin();
            RunUntilRay(4f);
            Assert.Equal("BEST: 50", TestWorld.Text("PopupCanvas/victory/txtBest"));
            Assert.Null(World.Find("PopupCanvas/victory/objHighscoreIcon"));
            Assert.Null(World.Find("PopupCanvas/victory/buWatchAds"));
            Assert.False(Shown(TheUiManager.POP_UP.rate));
            ads.GetStringBuilder().Clear();
            TestWorld.Click("PopupCanvas/victory/buMenu");
            Assert.DoesNotContain("interstitial", ads.ToString());
        }
        finally { Console.SetError(err); }
        Assert.True(Root("Menu"));
        // The second victory added one coin to the earlier 10.
        Assert.Equal(11, JsonUtility.FromJson<DataPlayer>(PlayerPrefs.GetString("DataPlayer")).iCoin);
    }
}
