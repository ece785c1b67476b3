/*
 * Checks the upgrade screen reached from Home: which tab opens first, the main ship's stars and
 * level, and the drone tab. It then checks Home's badges. These show when gold covers the next
 * ship unlock or a power or limit upgrade of an owned ship. Each case saves levels and gold and
 * then reloads Home, so the badges are rebuilt from that state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UpgradeTests : SceneTest
{
    [Fact]
    public void TheUpgradeScreenOpensOnTheShipTabThenShowsTheDrones()
    {
        // Ship 1's power level is set to 3, which should show as Lv 3 with one active star.
        DecodeData.Set(GAMESTATE.POWER_UP_SHIP + 1, 3);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Commands.Run("click BtnUpgrade");
        EngineHost.Run(0.2f);
        UIUpgradeShip ui = UIUpgradeShip.instance;
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
        Assert.True(ui.groupMain.activeSelf && !ui.groupMini.activeSelf);
        Assert.Equal(1, ui.starMain.Count(s => s.sprite == ui.sprStarActive));
        Assert.True(ui.listMainUnlock[0].activeSelf);
        Assert.Equal("Lv 3", IconPickUpgrade.Instance.txtPower.text);
        Assert.Equal(new CombatPowerManager().CalculateTotalCP().ToString("n0"), IconPickUpgrade.Instance.txtCP.text);

        DecodeData.Set(GAMESTATE.MINI_SHIP + 1, 1);
        Commands.Run("click TabMiniShip");
        Assert.True(ui.groupMini.activeSelf && !ui.groupMain.activeSelf);
        Assert.Equal(("Drone 1", true), (ui.txtNameMini.text, ui.listMiniShip[0].activeSelf));

        // With six drones the tab strip shows its far end, however often the tab is clicked.
        for (int i = 2; i <= 6; i++) DecodeData.Set(GAMESTATE.MINI_SHIP + i, 1);
        Commands.Run("click TabMiniShip");
        Commands.Run("click TabMiniShip");
        // The second click must leave the strip at the same -440 position.
        Assert.Equal(-440f, ui.rectTabMini.localPosition.x);
    }

    [Fact]
    public void TheUpgradeScreenLeadsBackHome()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Commands.Run("click BtnUpgrade");
        EngineHost.Run(0.2f);
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
        Commands.Run("click BtnHome");
        EngineHost.Run(0.1f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BadgesShowWhereAShipUnlockIsAffordable()
    {
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        // 9999 gold shows no unlock badge. One more, making 10000, shows it and points at ship 4.
        DecodeData.Set(GAMESTATE.GOLD, 9999);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        CheckNotiUpgrade badges = Object.FindObjectOfType<CheckNotiUpgrade>();
        Assert.False(badges.notiUnlock.activeSelf);
        GoldInapp.Instance.UpdateGold(1, CollectGold.Spin);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.2f);
        Assert.True(Object.FindObjectOfType<CheckNotiUpgrade>().notiUnlock.activeSelf);
        Assert.Equal(4, ItemManager.shipNotiRequire);

        // Ship 2 owned: its power upgrade (past level 1) and its limit upgrade (past level 2) cost 2000 gold each.
        PlayerPrefs.SetInt(UpgradeWP.GetSpaceShipPrefs(2), 1);
        ItemManager.clickUpgradeHome = 0;
        // shipNotiRequire is cleared before each reload, so a value of 2 must come from that load.
        bool Upgradable(int power, int limit, int gold)
        {
            ItemManager.shipNotiRequire = 0;
            DecodeData.Set(GAMESTATE.POWER_UP_SHIP + 2, power);
            DecodeData.Set(GAMESTATE.LIMIT_POWER + 2, limit);
            DecodeData.Set(GAMESTATE.GOLD, gold);
            SceneManager.LoadScene("Home");
            EngineHost.Run(0.2f);
            return Object.FindObjectOfType<CheckNotiUpgrade>().notiUpgrade.activeSelf && ItemManager.shipNotiRequire == 2;
        }
        // Traced: power 0 and limit 3 badge at 2000 gold but not at 1999. Power 10 and limit 0 do
        // not badge at 1999.
        Assert.Equal((false, true, false), (Upgradable(0, 3, 1999), Upgradable(0, 3, 2000), Upgradable(10, 0, 1999)));
        // With every drone owned there is no next one to unlock.
        for (int i = 1; i <= SyncDataUtil.MAX_DRONE; i++) DecodeData.Set(GAMESTATE.MINI_SHIP + i, 1);
        // With every drone owned, ship 2's upgrade badge still shows at 2000 gold.
        Assert.True(Upgradable(0, 3, 2000));
    }
}
