/*
 * Checks that progress written through SaveDataPlayer comes back after Restart, which reuses the
 * save file that Boot chose. The state covered is coins, level, an owned and equipped hat, and a
 * support count. After reloading, the level also appears as CURRENT_LEVEL_TO_UNLOCK_ITEM. The
 * hat's owned and current flags are read back through the weapon manager rather than the player
 * data.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void Progress_survives_a_restart()
    {
        TestWorld.Boot();
        Assert.Equal(1, TestWorld.Player.CURRENT_LEVEL);
        Assert.True(TestWorld.Player.IsItemActived(TheEnumManager.WEAPON.weapon_defaul));

        TestWorld.Player.iCoin = 345;
        TestWorld.Player.CURRENT_LEVEL = 4;
        TestWorld.Player.SetItemActive(TheEnumManager.HAT.hat_1, true);
        TestWorld.Player.HAT_N_USE = TheEnumManager.HAT.hat_1;
        TestWorld.Player.SetSupport(TheEnumManager.SUPPORT.freeze, 2);
        TheDataManager.Instance.SaveDataPlayer();
        TestWorld.Restart();

        Assert.Equal(345, TestWorld.Player.iCoin);
        Assert.Equal(4, TestWorld.Player.CURRENT_LEVEL);
        Assert.Equal(4, TestWorld.Player.CURRENT_LEVEL_TO_UNLOCK_ITEM);
        Assert.True(TheWeaponManager.Instance.GetHat(TheEnumManager.HAT.hat_1).ACTIVED);
        Assert.True(TheWeaponManager.Instance.GetHat(TheEnumManager.HAT.hat_1).IS_CURRENT);
        Assert.Equal(2, TheWeaponManager.Instance.GetSupport(TheEnumManager.SUPPORT.freeze)._supportData.GetCurrentValue());
    }
}
