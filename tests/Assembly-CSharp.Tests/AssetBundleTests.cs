/*
 * Each test starts the game server with StartServer, sometimes stopping it at once, then drives
 * the boss campaign menu or a level and checks the bundle loader and the menu.
 * PageToTheFirstBundledBoss is the shared setup: it opens the menu on the 20th boss and pages on
 * once, so a running server and a stopped one are compared from the same point.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The bosses and levels past the built-in ones, which come in asset bundles from the game server stand-in.
public class AssetBundleTests : SceneTest
{
    // Opens the boss-type menu on the last built-in boss (the 20th), and pages on to the next.
    static OnlyBossTypeManager PageToTheFirstBundledBoss()
    {
        // LEVEL_BOSS at 80 opens the menu on the 20th boss; slot 20 still empty shows the 21st is
        // not loaded before the page.
        DecodeData.Set(GAMESTATE.LEVEL_BOSS, 80);
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        OnlyBossTypeManager menu = OnlyBossTypeManager.instance;
        Assert.Equal("20", menu.txtLevelBoss.text);
        Assert.True(menu.bossListView[20] == null);
        Commands.Run("click BtnNext");
        EngineHost.Run(0.6f);
        return menu;
    }

    [Fact]
    public void ABossPastTheBuiltInOnesLoadsAfterItsBundleDownloads()
    {
        GameServer.Server server = StartServer();
        OnlyBossTypeManager menu = PageToTheFirstBundledBoss();
        Assert.Equal("21", menu.txtLevelBoss.text);
        CheckBoss boss = menu.bossListView[20];
        // The first bundled boss fills slot 20, active, at level 84; slot 29 holding Boss30 shows
        // the bundle brought more than one boss.
        Assert.Equal(("Boss21", 84, true), (boss.name, boss.lvBoss, boss.gameObject.activeSelf));
        Assert.Equal("Boss30", menu.bossListView[29].name);

        // The download's progress reached the end on the bar; the bundle's version is in the engine's cache.
        MGLoadBundle loader = MGLoadBundle.instance;
        Assert.Equal((1f, "100%", "pack0"), (loader.progBar.progress, loader.progBar.txtPercentage.text, loader.txtFileName.text));
        Assert.False(loader.popUpProg.activeSelf);
        Assert.False(loader.objNoConnection.activeSelf);
        Assert.Single(loader.cachedVersions["pack0"]);

        // The manifest read, the server goes: the next bundle's download fails and says so.
        server.Stop();
        // Busy is only the seed, so the check below proves the callback was handed Failed.
        MGLoadBundle.DownloadStatus status = MGLoadBundle.DownloadStatus.Busy;
        loader.OnClickDownloadBundle("pack1", s => status = s);
        EngineHost.Run(0.1f);
        Assert.Equal((MGLoadBundle.DownloadStatus.Failed, false, true), (status, loader.popUpProg.activeSelf, loader.objNoConnection.activeSelf));
        // got starts non-null, so the null after the run shows the callback ran and handed back
        // nothing.
        GameObject got = loader.gameObject;
        loader.GetPrefab("pack1", "BundledBossPreview1", go => got = go, false);
        EngineHost.Run(0.1f);
        Assert.Null(got);
    }

    [Fact]
    public void ALevelPastTheBuiltInOnesLoadsFromItsBundleAndItsWavesFlyByItsDesign()
    {
        StartServer();
        // Debug.LogException writes lines that begin with "Exception:", so the word missing from
        // the text Log returns means no exception was logged.
        string log = Log(() => { Play(11); EngineHost.Run(3f); });
        Assert.DoesNotContain("Exception", log);
        Assert.Equal((11, 1), (GameManager.levelScene, LevelManager.Instance.GetWave()));
        Assert.NotEmpty(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void ALevelUpTo80LoadsFromItsBundleInTheStreamingAssetsWithTheServerDown()
    {
        // The server is stopped before play, so level 12 can only come from the streaming assets.
        StartServer().Stop();
        Play(12);
        EngineHost.Run(3f);
        Assert.NotEmpty(Object.FindObjectsOfType<Enemy>());
    }

    [Fact]
    public void WithTheServerDownTheNoConnectionPanelShows()
    {
        StartServer().Stop();
        OnlyBossTypeManager menu = PageToTheFirstBundledBoss();
        Assert.True(MGLoadBundle.instance.objNoConnection.activeSelf);
        Assert.Equal("20", menu.txtLevelBoss.text);
        Assert.True(menu.bossListView[20] == null);
        Assert.Empty(MGLoadBundle.instance.cachedVersions["pack0"]);
    }

    [Fact]
    public void WithTheServerDownPagingOnFromTheFirstBossComesBackToIt()
    {
        StartServer().Stop();
        // Starting on the first boss and paging 20 times wraps the menu back to it, with only
        // Boss1's view active.
        DecodeData.Set(GAMESTATE.LEVEL_BOSS, 4);
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        OnlyBossTypeManager menu = OnlyBossTypeManager.instance;
        string log = Log(() => { for (int i = 0; i < 20; i++) { Commands.Run("click BtnNext"); EngineHost.Run(0.6f); } });
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("1", menu.txtLevelBoss.text);
        Assert.Equal(new[] { "Boss1" }, menu.bossListView.Where(b => b != null && b.gameObject.activeSelf).Select(b => b.name));
    }
}
