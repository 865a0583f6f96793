// Jobs 1 to 4: boot, the menu's buttons and wallet state, the tutorial popup, the shop's lists.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Each popup is found as a child of the UI manager whose name equals the enum value's text, so
    /// renaming either side breaks every popup check in this class.
    /// </summary>
    static GameObject Popup(TheUiManager.POP_UP popup) => TheUiManager.Instance.transform.Find(popup.ToString()).gameObject;

    /// <summary>
    /// Reads the expected link from the same data.json that TestWorld hands to the game server, so
    /// the assertion follows that file instead of a literal.
    /// </summary>
    static string ServerLink() => JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))
        .RootElement.GetProperty("marketplaceLink").GetString();

    /// <summary>Boots, and runs until the marketplace link has come (the first request may be slow).</summary>
    static void BootWithLink()
    {
        TestWorld.Boot();
        // Polls in 0.03-second steps at most 100 times, about three seconds of game time, and
        // stops once the stored link is non-empty. If it never arrives, the loop just ends and the
        // caller's comparison reports the failure.
        for (int i = 0; i < 100 && PlayerPrefs.GetString("MarketplaceLink") == ""; i++) Host.Run(0.03f);
    }

    /// <summary>Back to the menu: one frame loads it, the next runs its Start.</summary>
    static void ToMenu()
    {
        TheUiManager.Instance.LoadScene(TheUiManager.SCENE.Menu);
        Host.Frame();
        Host.Frame();
    }

    [Fact]
    public void Boot_fetches_the_link_plays_music_shows_the_menu_and_keeps_managers_across_scenes()
    {
        // BootWithLink is used here because comparing the link right after a plain Boot would race
        // the first request.
        BootWithLink();
        Assert.Equal(ServerLink(), PlayerPrefs.GetString("MarketplaceLink"));
        var music = MusicManager.Instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("music", music.clip.name);
        Assert.Equal("NO WALLET", TestWorld.Text("Menu/txtWallet"));

        var ui = TheUiManager.Instance;
        var data = TheDataManager.Instance;
        var api = ApiManager.Instance;
        // The managers are captured before leaving the menu so that the Assert.Same checks below
        // prove the same instances survive a trip to Gameplay and back.
        TestWorld.Click("Menu/buCampain");
        Assert.NotNull(World.Find("Gameplay"));
        Assert.Null(World.Find("Menu"));
        ToMenu();

        Assert.NotNull(World.Find("Menu"));
        Assert.Null(World.Find("Gameplay"));
        Assert.Same(ui, TheUiManager.Instance);
        Assert.Same(data, TheDataManager.Instance);
        Assert.Same(api, ApiManager.Instance);
        // Exactly one PopupCanvas root must exist after the menu loads again, which catches a
        // second canvas being built on reload.
        Assert.Single(Host.Roots, r => r.name == "PopupCanvas");
        Assert.NotNull(ui.transform.Find("shop"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void A_failed_link_fetch_keeps_the_last_good_link()
    {
        BootWithLink();
        // Points the API at the address Boot(false) uses, where the tests run no server. The
        // restart keeps the same save file, so the link stored by the first boot must still be
        // there.
        Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:9");
        TestWorld.Restart();
        // The extra 0.2 seconds gives the failing request time to finish before the stored link is
        // compared.
        Host.Run(0.2f);
        Assert.Equal(ServerLink(), PlayerPrefs.GetString("MarketplaceLink"));
    }

    [Fact]
    public void Menu_buttons_open_popups_and_set_the_mode_and_the_menu_shows_a_linked_wallet()
    {
        TestWorld.Boot();
        // Each pair is a menu button and the popup it must open; hiding the popup after each check
        // keeps a leftover popup from satisfying the next one.
        foreach (var (button, popup) in new[] { ("buShop", TheUiManager.POP_UP.shop), ("buTutorial", TheUiManager.POP_UP.tutorial), ("buWallet", TheUiManager.POP_UP.connect_wallet) })
        {
            TestWorld.Click("Menu/" + button);
            Assert.True(Popup(popup).activeSelf, popup.ToString());
            TheUiManager.Instance.HidePopup(popup);
        }

        // A popup left open is hidden when the mode's scene loads.
        TestWorld.Click("Menu/buTutorial");
        // The tutorial popup opened just above is still showing when the mode button loads
        // Gameplay.
        TestWorld.Click("Menu/buNightmare");
        Assert.Equal(TheEnumManager.GAME_MODE.nightmare, TestWorld.Player.eGAME_MODE);
        Assert.NotNull(World.Find("Gameplay"));
        Assert.False(Popup(TheUiManager.POP_UP.tutorial).activeSelf);

        ToMenu();
        TestWorld.Click("Menu/buCampain");
        Assert.Equal(TheEnumManager.GAME_MODE.campain, TestWorld.Player.eGAME_MODE);
        Assert.NotNull(World.Find("Gameplay"));

        // The wallet key is saved before Restart, which keeps the save file, so the menu reads it
        // while starting and shows the linked text.
        PlayerPrefs.SetString("Wallet", "acc-1001");
        PlayerPrefs.Save();
        TestWorld.Restart();
        Assert.Equal("WALLET LINKED", TestWorld.Text("Menu/txtWallet"));
    }

    [Fact]
    public void Tutorial_close_hides_it()
    {
        TestWorld.Boot();
        TestWorld.Click("Menu/buTutorial");
        // Closing through the popup's own button must also clear the UI manager's showing state,
        // not only deactivate the object.
        TestWorld.Click("PopupCanvas/tutorial/buClose");
        Assert.False(Popup(TheUiManager.POP_UP.tutorial).activeSelf);
        Assert.False(TheUiManager.Instance.isShowing());
    }

    /// <summary>
    /// Child i of the list transform must be named after item i, so a missing, extra, duplicated or
    /// reordered card fails the first assertion. Each card's txtName must then equal the name the
    /// lambda derives from its item.
    /// </summary>
    static void AssertCards(string list, IEnumerable items, Func<object, string> name)
    {
        var tran = Popup(TheUiManager.POP_UP.shop).transform.Find(list);
        var expected = items.Cast<object>().ToList();
        Assert.Equal(expected.Select(i => i.ToString()), Enumerable.Range(0, tran.childCount).Select(i => tran.GetChild(i).name));
        foreach (var item in expected)
            Assert.Equal(name(item), TestWorld.Text($"PopupCanvas/shop/{list}/{item}/txtName"));
    }

    [Fact]
    public void Shop_lists_every_card_once_and_close_hides_it()
    {
        TestWorld.Boot();
        var w = TheWeaponManager.Instance;
        var character = w.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character);
        // The shop is opened twice so that a second visit adding another set of cards would break
        // the name-sequence check.
        for (int visit = 0; visit < 2; visit++)
        {
            TestWorld.Click("Menu/buShop");
            AssertCards("tranWeapons", character._LIST_CONFIG_WEAPON, i => w.GetWeapon((TheEnumManager.WEAPON)i).strName);
            AssertCards("tranArmors", character.LIST_CONFIG_ARMOR, i => w.GetArmor((TheEnumManager.ARMOR)i).strName);
            AssertCards("tranHats", character.LIST_CONFIG_HAT, i => w.GetHat((TheEnumManager.HAT)i).strName);
            AssertCards("tranShields", character.LIST_CONFIG_SHIELD, i => w.GetShield((TheEnumManager.SHIELD)i).strName);
            // Support cards are not taken from the character config; one is expected for every
            // SUPPORT enum value, under a transform named Supports.
            AssertCards("Supports", Enum.GetValues(typeof(TheEnumManager.SUPPORT)), i => w.GetSupport((TheEnumManager.SUPPORT)i)._supportData.strName);
            // Only these two packs are checked, by comparing each card's txtPackName with the IAP
            // manager's pack data.
            foreach (var pack in new[] { TheEnumManager.IAP_PACKAGE.watch_ad, TheEnumManager.IAP_PACKAGE.pack_1 })
                Assert.Equal(TheDataManager.Instance.m_IapMananger.GetIapPack(pack).strName, TestWorld.Text($"PopupCanvas/shop/Packs/{pack}/txtPackName"));

            TestWorld.Click("PopupCanvas/shop/buClose");
            Assert.False(Popup(TheUiManager.POP_UP.shop).activeSelf);
        }
    }
}
