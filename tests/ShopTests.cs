/*
 * Drives the shop popup on a world booted without the server, opening it at a chosen player level
 * and clicking card buttons by path. Look packs a gear card's visible state into one
 * pipe-separated string, so each state is checked by a single assertion. Note popups are read and
 * dismissed through NoteBack, which also proves the note closed. Item data is changed directly
 * through the dynamic Data lookup, and the cards are then redrawn by posting OnUpdateInfo.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    const string Shop = "PopupCanvas/shop/";
    static DataPlayer P => TestWorld.Player;

    static void OpenShop(int level = 1)
    {
        TestWorld.Boot(false);
        P.CURRENT_LEVEL = level;
        TestWorld.Click("Menu/buShop");
    }

    /// <summary>
    /// Returns null when no note object exists, which lets tests assert that a note is gone as well
    /// as read its text.
    /// </summary>
    static string NoteText => World.Find("PopupCanvas/note") == null ? null : TestWorld.Text("PopupCanvas/note/txtContent");

    static void NoteBack(string message)
    {
        Assert.Equal(message, NoteText);
        TestWorld.Click("PopupCanvas/note/buBack");
        Assert.Null(NoteText);
    }

    static string T(string card, string text) => TestWorld.Text(card + "/" + text);
    /// <summary>
    /// Returns null for a missing object, which Look relies on for the optional badges: the badge
    /// field comes out empty and the NFT-badge field comes out False.
    /// </summary>
    static Image Img(string card, string image) => World.Find(card + "/" + image)?.GetComponent<Image>();

    /// <summary>Price, "LVL n", lock alpha, track sprite, badge sprite, NFT badge shown.</summary>
    static string Look(string c) =>
        $"{T(c, "txtPrice")}|{T(c, "txtRequestLevel")}|{Img(c, "imaLock").color.a}|{Img(c, "imaTrack").sprite.name}|{Img(c, "imaBadge")?.sprite.name}|{Img(c, "imaNFTBadge") != null}";

    /// <summary>
    /// Chooses the lookup by the text before the first underscore, so "hat_7" goes to GetHat; any
    /// prefix other than weapon, armor or hat is parsed as a SHIELD. The result is dynamic so
    /// callers can read LEVEL_UNLOCK, ACTIVED, IS_CURRENT and proficiencyLevel without a shared
    /// type.
    /// </summary>
    static dynamic Data(string item) => item.Split('_')[0] switch
    {
        "weapon" => TheWeaponManager.Instance.GetWeapon(Enum.Parse<TheEnumManager.WEAPON>(item)),
        "armor" => TheWeaponManager.Instance.GetArmor(Enum.Parse<TheEnumManager.ARMOR>(item)),
        "hat" => TheWeaponManager.Instance.GetHat(Enum.Parse<TheEnumManager.HAT>(item)),
        _ => TheWeaponManager.Instance.GetShield(Enum.Parse<TheEnumManager.SHIELD>(item)),
    };

    /// <summary>
    /// Each row gives a list, an item bought with coins and its price, and an NFT item from the
    /// same list.
    /// </summary>
    [Theory]
    [InlineData("tranWeapons", "weapon_1", 150, "weapon_6")]
    [InlineData("tranArmors", "armor_1", 200, "armor_6")]
    [InlineData("tranHats", "hat_1", 100, "hat_7")]
    [InlineData("tranShields", "shield_1", 100, "shield_7")]
    public void Gear_card_chooses_buys_equips_removes_and_shows_its_state(string list, string item, int price, string nft)
    {
        // At level 6 each NFT item stays locked at proficiency 0, shown by the level note on the
        // second click, while proficiency 3 lowers its unlock level far enough to equip it.
        OpenShop(6);
        string c = Shop + list + "/" + item, n = Shop + list + "/" + nft;
        int lvl = Data(nft).LEVEL_UNLOCK;

        // Unowned NFT card: NFT price text, its unlock level, a fully opaque lock, the blue NFT
        // track, no badge sprite, and the NFT badge present.
        Assert.Equal($"NFT|LVL {lvl}|1|spriTrackNFTBlue||True", Look(n));
        TestWorld.Click(n + "/buChoose");
        NoteBack("Go to marketplace!");

        // Ownership is set on the data, and the cards are refreshed by the update event. The card
        // now reads EQUIP with a yellow track, but the level still blocks it.
        Data(nft).ACTIVED = true;
        TheEventManager.PostGameEvent_OnUpdateInfo();
        Assert.Equal($"EQUIP|LVL {lvl}|1|spriTrackNFTYellow||True", Look(n));
        TestWorld.Click(n + "/buChoose");
        NoteBack("Reach higher level to unlock this item!");

        // Proficiency levels 1 to 3 select badge sprites 1 to 3. The loop leaves proficiency at 3,
        // where the level text is empty and the lock alpha 0, so the next click equips the item.
        for (int p = 1; p <= 3; p++)
        {
            Data(nft).proficiencyLevel = p;
            TheEventManager.PostGameEvent_OnUpdateInfo();
            Assert.Equal("spriBadge" + p, Img(n, "imaBadge").sprite.name);
        }
        TestWorld.Click(n + "/buChoose");
        Assert.Equal("EQUIPED||0|spriTrackNFTYellow|spriBadge3|True", Look(n));

        // The coin card starts with its price, no level text, an open lock and the plain blue
        // track; with 0 coins, choosing it gives the coin note.
        Assert.Equal($"{price}||0|spriTrackBlue||False", Look(c));
        TestWorld.Click(c + "/buChoose");
        NoteBack("You don't have enough coins.");

        // Five coins above the price show that exactly the price is charged: Back closes the
        // buying frame without charging, and Buy leaves 5.
        P.iCoin = price + 5;
        TestWorld.Click(c + "/buChoose");
        TestWorld.Click(c + "/objBuyingFrame/buBack");
        Assert.Null(World.Find(c + "/objBuyingFrame"));
        Assert.Equal(price + 5, P.iCoin);
        TestWorld.Click(c + "/buChoose");
        TestWorld.Click(c + "/objBuyingFrame/buBuy");
        Assert.Equal(5, P.iCoin);
        Assert.True((bool)Data(item).ACTIVED);
        Assert.Equal("EQUIP||0|sprTrackYellow||False", Look(c));

        // Equipping the coin item moves EQUIPED to it and clears IS_CURRENT on the NFT item, so
        // only one item in the list is current.
        TestWorld.Click(c + "/buChoose");
        Assert.Equal("EQUIPED", T(c, "txtPrice"));
        Assert.Equal("EQUIP", T(n, "txtPrice"));
        Assert.False((bool)Data(nft).IS_CURRENT);

        // Only armor, hats and shields are checked for buRemove; removing leaves the item owned,
        // shows EQUIP again and clears IS_CURRENT.
        if (list == "tranWeapons") return;
        TestWorld.Click(c + "/buRemove");
        Assert.Equal("EQUIP", T(c, "txtPrice"));
        Assert.False((bool)Data(item).IS_CURRENT);
    }

    [Fact]
    public void Support_card_shows_count_price_dimming_and_buys_one_or_shows_the_coin_note()
    {
        OpenShop();
        string c = Shop + "Supports/freeze";
        // txtValue shows the owned count plus one, and the price is read from the text named
        // txtPrive. At 0 owned, the card is tinted gray.
        Assert.Equal("0+1 50", T(c, "txtValue") + " " + T(c, "txtPrive"));
        Assert.Equal(Color.gray, World.Find(c).GetComponent<Image>().color);

        // 60 coins cover one 50-coin freeze and leave 10, too few for a second. The second click
        // must show the coin note and change neither the coins nor the count.
        P.iCoin = 60;
        TestWorld.Click(c + "/buBuy");
        Assert.Equal(10, P.iCoin);
        Assert.Equal("1+1", T(c, "txtValue"));
        Assert.Equal(Color.white, World.Find(c).GetComponent<Image>().color);

        TestWorld.Click(c + "/buBuy");
        NoteBack("You don't have enough coins.");
        Assert.Equal(10, P.iCoin);
        Assert.Equal(1, P.GetSupport(TheEnumManager.SUPPORT.freeze).iValue);
    }

    [Fact]
    public void Pack_cards_show_their_pack_the_ad_pays_on_done_and_the_store_refuses()
    {
        OpenShop();
        string ad = Shop + "Packs/watch_ad", pack = Shop + "Packs/pack_1";
        string Pack(string c) => $"{T(c, "txtPackName")}|{T(c, "txtContent")}|{T(c, "txtSellOff")}|{T(c, "txtPrice")}";
        // The ad card has empty sell-off text, and the paid pack shows its preset price string.
        Assert.Equal("FREE COINS|Watch a video||WATCH AD", Pack(ad));
        Assert.Equal("COIN PACK|+1000 coins|+20%|0.99 $", Pack(pack));

        // With no purchase approved, clicking the paid pack grants no coins and shows no note.
        TestWorld.Click(pack);
        Assert.Equal(0, P.iCoin);
        Assert.Null(NoteText);

        // The ad closes the shop and shows the reward note, but the coins are added only when Done
        // is pressed: 0 before, 100 after.
        TestWorld.Click(ad);
        Assert.Null(World.Find("PopupCanvas/shop"));
        Assert.Equal("You got +100 coins.", NoteText);
        Assert.Equal(0, P.iCoin);
        TestWorld.Click("PopupCanvas/note/buDone");
        Assert.Equal(100, P.iCoin);
        Assert.Null(NoteText);

        // A purchase the store processes grants its pack (only this test's call approves one).
        UnityEngine.Purchasing.UnityPurchasing.TestApprovesPurchases = true;
        // The finally block resets the approval flag so no later test gets approved purchases. The
        // approved pack adds 1000 to the 100 from the ad, which gives 1100.
        try { TheDataManager.Instance.m_IapMananger.GetIapPack(TheEnumManager.IAP_PACKAGE.pack_1).Buy(); }
        finally { UnityEngine.Purchasing.UnityPurchasing.TestApprovesPurchases = false; }
        Assert.Equal(1100, P.iCoin);
    }

    [Fact]
    public void Pack_card_started_before_the_store_is_initialized_shows_the_store_price_once_it_comes()
    {
        TestWorld.Boot(false);
        // The controller is kept and set to null so the card starts as if the store were not yet
        // initialized, which shows the pack's preset price.
        var store = InAppPurchaseManager.m_StoreController;
        InAppPurchaseManager.m_StoreController = null;
        TestWorld.Click("Menu/buShop");
        string pack = Shop + "Packs/pack_1";
        Assert.Equal("0.99 $", T(pack, "txtPrice"));

        InAppPurchaseManager.m_StoreController = store;
        // Setting the product's localized price after the card has started, then running frames,
        // checks that the card picks up the store price later and not only during setup.
        store.products.WithID("com.archery.pack_1").metadata.localizedPriceString = "0,99 €";
        Host.Run(0.05f);
        Assert.Equal("0,99 €", T(pack, "txtPrice"));
    }

    [Fact]
    public void Note_shows_each_message_back_never_rewards_done_grants_by_key_and_closes()
    {
        TestWorld.Boot(false);
        // A known link is stored so that Done on buy_nft can be counted from the OpenURL lines
        // printed to the console.
        PlayerPrefs.SetString("MarketplaceLink", "http://market.test/");
        const string gift = "Congratulations! \n You have received a gift!";
        // Each row holds a note key, its text, and the change Done must make to the seven values
        // State reads. Those values are coins, four support counts, OnX2Coin calls and OpenURL
        // lines. For example, gift_2 adds one each to supper_arrow, freeze and more_hp. An
        // all-zero grant means Done changes nothing, and null skips the Done check.
        var keys = new (string key, string message, int[] grant)[]
        {
            ("free_gem", "You got +100 coins.", new[] { 100, 0, 0, 0, 0, 0, 0 }),
            ("gift_1", gift, new[] { 0, 1, 1, 0, 0, 0, 0 }),
            ("gift_2", gift, new[] { 0, 1, 1, 1, 0, 0, 0 }),
            ("gift_3", gift, new[] { 0, 1, 1, 1, 1, 0, 0 }),
            ("gift_4", gift, new[] { 0, 1, 1, 1, 1, 0, 0 }),
            ("x2_giftcoin", gift, new[] { 0, 0, 0, 0, 0, 1, 0 }),
            ("buy_nft", "Go to marketplace!", new[] { 0, 0, 0, 0, 0, 0, 1 }),
            ("not_enough_coin", "You don't have enough coins.", new int[7]),
            ("not_enough_level_to_unlock", "Reach higher level to unlock this item!", new int[7]),
            ("continue_game", "Click OK button to continue!", null),
        };
        int x2 = 0;
        TheEventManager.GameEvent onX2 = () => x2++;
        TheEventManager.OnX2Coin += onX2;
        var console = Console.Out;
        var output = new StringWriter();
        // The console is redirected because here the open-URL call is visible only as a printed
        // line.
        Console.SetOut(output);
        int S(TheEnumManager.SUPPORT s) => P.GetSupport(s).iValue;
        int[] State() => new[] { P.iCoin, S(TheEnumManager.SUPPORT.supper_arrow), S(TheEnumManager.SUPPORT.freeze),
            S(TheEnumManager.SUPPORT.more_hp), S(TheEnumManager.SUPPORT.shield), x2,
            output.ToString().Split("OpenURL: http://market.test/").Length - 1 };
        void Show(string key, string message)
        {
            // Keys that parse as a REWARED_VIDEO go through the ads manager, and the rest set the
            // note directly. One frame then lets the note appear before its text is checked.
            if (Enum.TryParse(key, out TheAdsManager.REWARED_VIDEO video))
                TheAdsManager.Instance.WatchRewardedVideo(video);
            else
            {
                TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.note);
                Note.SetNote(key);
            }
            Host.Frame();
            Assert.Equal(message, NoteText);
        }
        try
        {
            foreach (var (key, message, grant) in keys)
            {
                var before = State();
                Show(key, message);
                // Back must never grant anything, so the state after dismissing must equal the
                // state before showing.
                NoteBack(message);
                Assert.Equal(before, State());
                if (grant == null) continue;

                Show(key, message);
                TestWorld.Click("PopupCanvas/note/buDone");
                Assert.Null(NoteText);
                var after = State();
                // Subtracting index by index turns the two snapshots into the grant; free_gem
                // gives 100 followed by six zeros.
                for (int i = 0; i < 7; i++) after[i] -= before[i];
                Assert.Equal(grant, after);
            }
        }
        finally
        {
            // The handler and the console are restored in finally so a failed assertion does not
            // leak into other tests.
            TheEventManager.OnX2Coin -= onX2;
            Console.SetOut(console);
        }
    }

    [Fact]
    public void Level_unlock_falls_with_proficiency_unlock_is_strictly_above_and_debug_skips_the_level()
    {
        // At level 5, armor_1 shows LVL 5 yet refuses with the level note, because UNLOCK needs a
        // level strictly above the unlock level.
        OpenShop(5);
        string c = Shop + "tranArmors/armor_1";
        Assert.Equal("LVL 5", T(c, "txtRequestLevel"));
        TestWorld.Click(c + "/buChoose");
        NoteBack("Reach higher level to unlock this item!");

        // Debug mode skips the level check, so the next refusal is the coin note, and 200 coins
        // open the buying frame. An NFT item still gets the marketplace note.
        TheDataManager.Instance.eMode = TheDataManager.MODE.Debug;
        TestWorld.Click(c + "/buChoose");
        NoteBack("You don't have enough coins.");
        P.iCoin = 200;
        TestWorld.Click(c + "/buChoose");
        Assert.NotNull(World.Find(c + "/objBuyingFrame"));
        TestWorld.Click(Shop + "tranArmors/armor_6/buChoose");
        NoteBack("Go to marketplace!");

        // For each NFT item, proficiency levels 0 to 3 give the listed unlock levels, and UNLOCK
        // is false at exactly that level and true one above it. For example, armor_6 at
        // proficiency 1 needs 8, so it is locked at 8 and unlocked at 9.
        foreach (var (item, levels) in new[] { ("weapon_6", "6 4 2 0"), ("armor_6", "12 8 4 0"), ("hat_7", "7 4 2 0"), ("shield_7", "7 4 2 0") })
        {
            dynamic d = Data(item);
            var got = new int[4];
            for (int p = 0; p < 4; p++)
            {
                d.proficiencyLevel = p;
                got[p] = d.LEVEL_UNLOCK;
                P.CURRENT_LEVEL_TO_UNLOCK_ITEM = got[p];
                Assert.False((bool)d.UNLOCK);
                P.CURRENT_LEVEL_TO_UNLOCK_ITEM = got[p] + 1;
                Assert.True((bool)d.UNLOCK);
            }
            Assert.Equal(levels, string.Join(" ", got));
        }
    }
}
