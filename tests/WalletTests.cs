/*
 * Tests wallet linking against the tests' game server in three ways: codes typed into the connect
 * popup, account ids written straight into the Wallet pref, and refreshes started with
 * getAccountInfo. Answers arrive asynchronously, so Until runs frames with short real sleeps until
 * a condition holds, and the assertions come after it. Results are read from item data, the
 * player's equipped slots, the Wallet pref and popup texts. The tests depend on the server's
 * accounts owning particular items, such as acc-1001 owning shield_7 at proficiency 3 and hat_5 at
 * proficiency 1.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using WEAPON = TheEnumManager.WEAPON;
using HAT = TheEnumManager.HAT;
using SHIELD = TheEnumManager.SHIELD;
using ARMOR = TheEnumManager.ARMOR;

public class WalletTests
{
    const string W = "PopupCanvas/connect_wallet/";
    const string SHOP = "PopupCanvas/shop/";

    static WeaponData Weapon(WEAPON e) => TheWeaponManager.Instance.GetWeapon(e);
    static HatData Hat(HAT e) => TheWeaponManager.Instance.GetHat(e);
    static ShieldData Shield(SHIELD e) => TheWeaponManager.Instance.GetShield(e);
    static ArmorData Armor(ARMOR e) => TheWeaponManager.Instance.GetArmor(e);

    /// <summary>Runs frames until done, for two seconds at most.</summary>
    static void Until(Func<bool> done)
    {
        // The 10 ms sleep between frames gives request threads real time to finish. If done never
        // holds, the method returns quietly and the assertions that follow report the failure.
        for (int i = 0; i < 200 && !done(); i++) { Host.Frame(); Thread.Sleep(10); }
    }

    static void Connect(string code)
    {
        // Sets the field's text directly and then clicks connect, so no typing is simulated.
        World.Find(W + "WalletAddress").GetComponent<InputField>().text = code;
        TestWorld.Click(W + "buCncctWal");
    }

    static void Link(string accountId)
    {
        // Saving persists the pref so that a Restart on the same save file reads it.
        PlayerPrefs.SetString("Wallet", accountId);
        PlayerPrefs.Save();
    }

    [Fact]
    public void Boot_fetches_the_marketplace_link_and_buy_nft_opens_it()
    {
        TestWorld.Boot();
        // The expected link comes from the server's data, so the test waits until the boot request
        // has stored it.
        Until(() => PlayerPrefs.GetString("MarketplaceLink").Length > 0);
        Assert.Equal("http://127.0.0.1:5080/marketplace", PlayerPrefs.GetString("MarketplaceLink"));

        TestWorld.Click("Menu/buShop");
        // weapon_6 is an unowned NFT item, so choosing it gives the marketplace note. Done then
        // opens the stored link, which is captured as an OpenURL line on stdout, and the console
        // is restored in finally.
        TestWorld.Click(SHOP + "tranWeapons/weapon_6/buChoose");
        Assert.Equal("Go to marketplace!", TestWorld.Text("PopupCanvas/note/txtContent"));
        var stdout = Console.Out;
        var seen = new StringWriter();
        Console.SetOut(seen);
        try { TestWorld.Click("PopupCanvas/note/buDone"); }
        finally { Console.SetOut(stdout); }
        Assert.Contains("OpenURL: http://127.0.0.1:5080/marketplace", seen.ToString());
        Assert.Null(World.Find("PopupCanvas/note"));
    }

    [Fact]
    public void A_code_links_the_wallet_and_disconnect_disables_the_nft_items()
    {
        TestWorld.Boot();
        TestWorld.Click("Menu/buWallet");
        Connect("demo-wallet");
        // Waiting until shield_7 is owned shows that the refresh after linking has finished; the
        // code demo-wallet links account acc-1001.
        Until(() => Shield(SHIELD.shield_7).ACTIVED);
        Assert.Equal("acc-1001", PlayerPrefs.GetString("Wallet"));
        Assert.Equal("WALLET LINKED", TestWorld.Text("Menu/txtWallet"));
        Assert.Equal(3, Shield(SHIELD.shield_7).proficiencyLevel);
        TestWorld.Click(W + "buClose");
        // When the popup reopens with a wallet linked, a short run lets it switch to disconnect
        // mode: the field becomes read-only and the button reads Disconnect.
        TestWorld.Click("Menu/buWallet");
        Host.Run(0.15f);
        Assert.Equal("Disconnect", TestWorld.Text(W + "buCncctWal/Text"));
        Assert.Equal("Wallet linked", World.Find(W + "WalletAddress").GetComponent<InputField>().text);
        Assert.True(World.Find(W + "WalletAddress").GetComponent<InputField>().readOnly);
        TestWorld.Click(W + "buClose");

        TestWorld.Click("Menu/buShop");
        TestWorld.Click(SHOP + "tranShields/shield_7/buChoose");
        Assert.Equal(SHIELD.shield_7, TestWorld.Player.SHIELD_IN_USE);
        TestWorld.Click(SHOP + "buClose");

        TestWorld.Click("Menu/buWallet");
        // In disconnect mode the same button clears the Wallet pref, sets the equipped shield back
        // to none and turns these NFT items off, so the shop shows NFT again.
        TestWorld.Click(W + "buCncctWal");
        Assert.Equal("", PlayerPrefs.GetString("Wallet"));
        Assert.Equal("NO WALLET", TestWorld.Text("Menu/txtWallet"));
        Assert.Equal(SHIELD.none, TestWorld.Player.SHIELD_IN_USE);
        Assert.False(Shield(SHIELD.shield_7).ACTIVED);
        Assert.False(Weapon(WEAPON.weapon_3).ACTIVED);
        TestWorld.Click(W + "buClose");
        TestWorld.Click("Menu/buShop");
        Assert.Equal("NFT", TestWorld.Text(SHOP + "tranShields/shield_7/txtPrice"));
    }

    [Fact]
    public void A_linked_wallet_at_start_refreshes_the_items_with_their_proficiency()
    {
        TestWorld.Boot();
        Link("acc-1001");
        TestWorld.Restart();
        // After a restart with a linked account, the start-up refresh makes hat_5 owned at
        // proficiency 1, which drops its unlock level to 3. In the shop, owned weapon_3 shows both
        // badges, while unowned weapon_6 has no proficiency badge.
        Until(() => Hat(HAT.hat_5).ACTIVED);
        Assert.Equal(1, Hat(HAT.hat_5).proficiencyLevel);
        Assert.Equal(3, Hat(HAT.hat_5).LEVEL_UNLOCK);
        Assert.True(Shield(SHIELD.shield_7).UNLOCK);
        Assert.True(Armor(ARMOR.armor_2).ACTIVED);

        TestWorld.Click("Menu/buShop");
        Assert.Equal("EQUIP", TestWorld.Text(SHOP + "tranWeapons/weapon_3/txtPrice"));
        Assert.Equal("LVL 1", TestWorld.Text(SHOP + "tranWeapons/weapon_3/txtRequestLevel"));
        Assert.NotNull(World.Find(SHOP + "tranWeapons/weapon_3/imaBadge"));
        Assert.NotNull(World.Find(SHOP + "tranWeapons/weapon_3/imaNFTBadge"));
        Assert.Null(World.Find(SHOP + "tranWeapons/weapon_6/imaBadge"));
    }

    [Fact]
    public void A_refusal_shows_the_servers_message_and_an_empty_field_sends_nothing()
    {
        TestWorld.Boot();
        TestWorld.Click("Menu/buWallet");
        // With an empty field, no request is sent, so WalletData stays null even after 0.2 seconds
        // of frames.
        Connect("");
        Host.Run(0.2f);
        Assert.Null(ApiManager.Instance.WalletData);

        // For an unknown code, the server's message is shown, nothing is stored, and the button
        // keeps its Connect label.
        Connect("no-such-wallet");
        Until(() => TestWorld.Text(W + "errorMsg").Length > 0);
        Assert.Equal("Unknown wallet code", TestWorld.Text(W + "errorMsg"));
        Assert.Equal("", PlayerPrefs.GetString("Wallet"));
        Assert.Equal("Connect", TestWorld.Text(W + "buCncctWal/Text"));

        // An account the server refuses leaves the items as they were.
        Hat(HAT.hat_5).ACTIVED = true;
        Hat(HAT.hat_5).proficiencyLevel = 2;
        Link("acc-9999");
        // Clearing AccountData first lets the wait detect the new answer. A refused answer has
        // success false and leaves the hat's owned flag and proficiency as they were set.
        ApiManager.Instance.AccountData = null;
        ApiManager.Instance.getAccountInfo();
        Until(() => ApiManager.Instance.AccountData != null);
        Assert.False(ApiManager.Instance.AccountData.success);
        Assert.True(Hat(HAT.hat_5).ACTIVED);
        Assert.Equal(2, Hat(HAT.hat_5).proficiencyLevel);
    }

    [Fact]
    public void Without_the_server_connect_shows_Network_Error_and_a_refresh_disables_every_nft_item()
    {
        TestWorld.Boot(false);
        TestWorld.Click("Menu/buWallet");
        Connect("demo-wallet");
        Until(() => TestWorld.Text(W + "errorMsg").Length > 0);
        Assert.Equal("Network Error", TestWorld.Text(W + "errorMsg"));
        Assert.Equal("", PlayerPrefs.GetString("Wallet"));

        // Items are made owned and equipped by hand. A failed refresh for a linked account then
        // turns these items off, resets proficiency to 0, and falls back to weapon_defaul and no
        // shield.
        Shield(SHIELD.shield_7).ACTIVED = true;
        TestWorld.Player.SHIELD_IN_USE = SHIELD.shield_7;
        Weapon(WEAPON.weapon_3).ACTIVED = true;
        Weapon(WEAPON.weapon_3).proficiencyLevel = 2;
        TestWorld.Player.WEAPON_IN_USE = WEAPON.weapon_3;
        Link("acc-1001");
        ApiManager.Instance.getAccountInfo();
        Until(() => !Shield(SHIELD.shield_7).ACTIVED);
        Assert.Equal(SHIELD.none, TestWorld.Player.SHIELD_IN_USE);
        Assert.Equal(WEAPON.weapon_defaul, TestWorld.Player.WEAPON_IN_USE);
        Assert.False(Weapon(WEAPON.weapon_3).ACTIVED);
        Assert.Equal(0, Weapon(WEAPON.weapon_3).proficiencyLevel);
    }

    [Fact]
    public void Refreshes_within_half_a_second_make_one_request()
    {
        TestWorld.Boot();
        Link("acc-1001");
        // Counting OnUpdateInfo posts measures the answers: the first pair of calls yields once
        // posts, and a third call past the window yields once more, for 2 * once in total.
        int posts = 0;
        TheEventManager.GameEvent count = () => posts++;
        TheEventManager.OnUpdateInfo += count;
        try
        {
            // Two calls at once, then one past the window: each answer redraws the items as often.
            ApiManager.Instance.getAccountInfo();
            ApiManager.Instance.getAccountInfo();
            Until(() => posts > 0);
            // The 0.6-second run moves past the half-second window so the third call is not
            // merged, and the final 0.15 seconds let any extra answer arrive before counting.
            Host.Run(0.6f);
            int once = posts;
            ApiManager.Instance.getAccountInfo();
            Until(() => posts > once);
            Host.Run(0.15f);
            Assert.Equal(2 * once, posts);
        }
        finally { TheEventManager.OnUpdateInfo -= count; }
    }

    [Fact]
    public void Items_no_longer_owned_are_unequipped_and_lose_their_proficiency()
    {
        TestWorld.Boot();
        Link("acc-1001");
        ApiManager.Instance.getAccountInfo();
        Until(() => Hat(HAT.hat_5).ACTIVED);
        TestWorld.Player.WEAPON_IN_USE = WEAPON.weapon_3;
        TestWorld.Player.HAT_N_USE = HAT.hat_5;
        TestWorld.Player.SHIELD_IN_USE = SHIELD.shield_7;
        TestWorld.Player.CURRENT_ARMOR = ARMOR.armor_2;

        // The 0.5-second run keeps this refresh out of the previous call's window. Items owned by
        // acc-1001 but not by acc-1002 are then turned off with proficiency 0, and each equipped
        // slot falls back to weapon_defaul or none.
        Link("acc-1002");
        Host.Run(0.5f);
        ApiManager.Instance.getAccountInfo();
        Until(() => Weapon(WEAPON.weapon_6).ACTIVED);
        Assert.Equal(1, Weapon(WEAPON.weapon_6).proficiencyLevel);
        Assert.Equal(WEAPON.weapon_defaul, TestWorld.Player.WEAPON_IN_USE);
        Assert.Equal(HAT.none, TestWorld.Player.HAT_N_USE);
        Assert.Equal(SHIELD.none, TestWorld.Player.SHIELD_IN_USE);
        Assert.Equal(ARMOR.none, TestWorld.Player.CURRENT_ARMOR);
        Assert.False(Weapon(WEAPON.weapon_3).ACTIVED || Hat(HAT.hat_5).ACTIVED || Shield(SHIELD.shield_7).ACTIVED || Armor(ARMOR.armor_2).ACTIVED);
        Assert.Equal(0, Weapon(WEAPON.weapon_3).proficiencyLevel);
        Assert.Equal(0, Hat(HAT.hat_5).proficiencyLevel);
        Assert.Equal(0, Shield(SHIELD.shield_7).proficiencyLevel);
        Assert.Equal(0, Armor(ARMOR.armor_2).proficiencyLevel);
    }
}
