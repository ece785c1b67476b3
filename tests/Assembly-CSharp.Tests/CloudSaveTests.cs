using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The cloud save against the game server stand-in: uploaded after play, and back on a fresh install.
public class CloudSaveTests : SceneTest
{
    [Fact]
    public void TheSaveSentAfterPlayComesBackOnAFreshInstall()
    {
        GameServer.Server server = StartServer();
        // With no player id the upload is keyed by device, which is the key looked up below.
        GAMESTATE.user_id = string.Empty;
        DecodeData.Set(GAMESTATE.LEVEL, 1);
        // These flags are static and outlive scene loads, so they are set here rather than left as
        // an earlier test put them.
        ItemManager.powerUp = ItemManager.superPower = ItemManager.life = ItemManager.activeBoom = ItemManager.activeInvi = false;
        Play();
        // Play: the first level won, a ship and boosters owned, crystals got.
        for (int i = 0; i < 200 && GameManager.state != GameManager.State.WaitWin; i++)
        {
            EngineHost.Run(0.5f);
            foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>()) enemy.TakeDame(100000);
        }
        // WaitWin turns into Win only after about 4.5 s, when the win screen takes over.
        EngineHost.Run(4.5f);
        Assert.Equal(GameManager.State.Win, GameManager.state);
        DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(5), 1);
        DecodeData.Set(GAMESTATE.CRYSTAl, 42);
        Singleton<ItemManager>.Instance.SetSuperWing(2, 1);
        ItemManager.numPower = 3;
        // The fresh install reads the count back from the "NumPower" pref, not from the static
        // field.
        Singleton<ItemManager>.Instance.UpdateNumPower(false);
        int gold = DecodeData.Get(GAMESTATE.GOLD, 0);
        Assert.True(gold > 0);

        // The upload ItemManager makes every half hour.
        TSingleton<SavedGameManager>.Instance.SendSyncData(GAMESTATE.user_id, true);
        // The upload completes on a later frame, not inside SendSyncData.
        EngineHost.Run(0.1f);
        Assert.NotNull(server.CloudSaves.SaveOf("device:" + SavedGameManager.GetDeviceId()));
        // One upload so far, so the counter reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt("syncCounter"));

        // A fresh install on the same device: no prefs, no player id; the first start takes the save back.
        string install = Path.Combine(Path.GetTempPath(), $"test-{Guid.NewGuid():N}.prefs.json");
        try
        {
            // The prefs path is set before the reset so the reset engine opens an empty file,
            // unique per run through the Guid.
            PlayerPrefs.Path = install;
            EngineHost.Reset();
            GAMESTATE.user_id = string.Empty;
            // Gold and level start at zero, so the values checked below can only have come from
            // the cloud save.
            Assert.Equal((0, 0), (DecodeData.Get(GAMESTATE.GOLD, 0), DecodeData.Get(GAMESTATE.LEVEL, 0)));
            SceneManager.LoadScene("Home");
            EngineHost.Run(0.5f);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.Equal((gold, 42, 1), (DecodeData.Get(GAMESTATE.GOLD, 0), DecodeData.Get(GAMESTATE.CRYSTAl, 0), DecodeData.Get(GAMESTATE.LEVEL, 0)));
            // Winning level 1 sets PASS_CAMPAIGN + 1.
            Assert.Equal(1, DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + 1, 0));
            Assert.Equal(1, DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(5), 0));
            Assert.Equal(1, Singleton<ItemManager>.Instance.GetSuperWing(2));
            Assert.Equal((3, 3), (PlayerPrefs.GetInt("NumPower"), ItemManager.numPower));
            Assert.Equal(gold.ToString(), GoldInapp.Instance.txtGold.text);
            // The restore leaves this flag at 1.
            Assert.Equal(1, DecodeData.Get("FirsTimeSyncData", 0));
        }
        finally
        {
            // This runs even when an assert fails, so no prefs file is left behind.
            File.Delete(install);
        }
    }
}
