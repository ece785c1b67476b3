using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : SceneTest
{
    // Loads the boss fight as the boss-type menu does and waits for the boss, which comes 2 s after the level starts.
    // The ship takes the hits without dying (Player.canDie, the game's own test switch), as a player dodging would.
    static MGBossController Fight(int level, int difficulty)
    {
        // Both are set before the scene loads, in the same order the menu sets them before it
        // opens LoadingBoss.
        GameManager.levelScene = level;
        GameManager.difficultLevelBoss = difficulty;
        // A fixed seed, so every run sees the same random picks in the fight.
        Random.InitState(7);
        SceneManager.LoadScene("LoadingBoss");
        EngineHost.Run(0.1f);
        // Set after the first 0.1 s, once the scene's ship exists; the next 2.1 s then covers the
        // boss's 2 s arrival (0.1 + 2.1 = 2.2 s in all).
        Player.Instance.canDie = false;
        EngineHost.Run(2.1f);
        return MGBossController.instance;
    }

    // Keeps the ship under the target, its stream hitting it, for that long.
    static void ShootAt(Component target, float seconds)
    {
        // Steps by the engine's frame time, so the loop runs about seconds / FrameTime frames.
        for (float t = 0; t < seconds; t += EngineHost.FrameTime)
        {
            // Set again every frame because the target moves; y = -4 keeps the ship below the
            // boss, under its x.
            Player.Instance.transform.position = new Vector3(target.transform.position.x, -4, 0);
            EngineHost.Frame();
        }
    }

    /// <summary>
    /// First throws when no module has that name, so a renamed module fails here and not further
    /// on.
    /// </summary>
    static MGBaseModule Module(MGBossController boss, string name) => boss.allModules.Values.First(m => m.name == name);

    [Fact]
    public void ABossIsFoughtThroughItsPhasesAndItsDefeatPaysItsGoldAndAStar()
    {
        // Set before the fight, so the win's payout is doubled: 4,500 below, not 2,250.
        PlayerPrefs.SetInt("x2Gold", 1);
        MGBossController boss = Fight(4, 2);
        int gold = DecodeData.Get(GAMESTATE.GOLD, 0);
        // The quest counters start at 0, so the win can be seen to add exactly one.
        DailyQuestManager.boss_Quest = 10;
        DailyQuestManager.boss_Value = 0;

        // Medium: 1.5 times the boss's health (3000 at easy), and the boss's own 1.8; its modules share it.
        Assert.Equal((8100f, 8100f), (boss.maxHp, boss.hp));
        // The tolerance of 1 absorbs float rounding across the modules' sum.
        Assert.Equal(8100f, boss.allModules.Values.Sum(m => m.hp), 1);

        // It rests, picks an attack and fires it.
        for (int i = 0; i < 300 && !boss.currentClipName.StartsWith("P0_S") || boss.currentClipName == "P0_S0"; i++) EngineHost.Frame();
        Assert.Contains(boss.currentClipName, new[] { "P0_S1", "P0_S2" });
        EngineHost.Run(1f);
        Assert.NotEmpty(Object.FindObjectsOfType<EBull>());

        // The ship's bullets take the left wing's health, and the boss's with it.
        MGBaseModule wing = Module(boss, "WingLeft");
        float wingHp = wing.hp, bossHp = boss.hp;
        ShootAt(wing, 1f);
        Assert.True(wing.hp < wingHp);
        Commands.Run("touch 0 -4");
        // The boss loses exactly what the wing lost, within 1 for float rounding.
        Assert.Equal(bossHp - (wingHp - wing.hp), boss.hp, 1);
        Player.Instance.transform.position = new Vector3(0, -4, 0);
        // The bomb takes its share of the wing's health too.
        wingHp = wing.hp;
        Commands.Run("ItemInGamePlay.BoomClick");
        EngineHost.Run(1.1f);
        Assert.True(wing.hp < wingHp);

        // Phase 0 ends on its clock (15 s, counted down on the boss's timer): the turrets come.
        Assert.Equal(0, boss.currentPhase);
        // The timer shows whole seconds left, cut and not rounded, as two digits: 12.7 s left
        // shows "00:12".
        Assert.Equal("00:" + ((int)boss.curPhaseDur).ToString("D2"), boss.txtPhaseTimer.text);
        // 0.1 s past the clock, so the switch to phase 1 has taken place.
        EngineHost.Run(boss.curPhaseDur + 0.1f);
        Assert.Equal(1, boss.currentPhase);
        Assert.All(boss.phase1Objs, m => Assert.True(m.gameObject.activeSelf));
        Assert.False(boss.phase2Objs[0].gameObject.activeSelf);

        // Phase 1 ends with its modules: the core comes, whole.
        foreach (MGBaseModule turret in boss.phase1Objs) turret.TakeDame(100000);
        // No frame is run after the last hit: the phase changes inside the damage call itself.
        Assert.Equal(2, boss.currentPhase);
        MGBaseModule core = boss.phase2Objs[0];
        Assert.True(core.gameObject.activeSelf);
        Assert.Equal(core.maxHp, core.hp);

        // The core is the last: the boss dies with it, and the level is won.
        core.TakeDame(100000);
        Assert.True(boss.isDead || boss.hp <= 0);
        EngineHost.Run(0.1f);
        // The controller's object is gone within 0.1 s of the core's death.
        Assert.Null(Object.FindObjectOfType<MGBossController>());
        EngineHost.Run(5f);
        Assert.Equal(GameManager.State.Win, GameManager.state);
        DialogBossCampaign end = UIGameplay.instance.dialogWin.GetComponent<DialogBossCampaign>();
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal(TimeController.Instance.timebonus.ToString(), end.time.text);
        // Boss 1 at medium: (1000 + 500) x 1.5, first win, doubled by the double-gold pack.
        Assert.Equal("+4,500", end.gold.text);
        Assert.Equal(gold + 4500, DecodeData.Get(GAMESTATE.GOLD, 0));
        // The key is "StarBoss" followed by the level number; 1 is the star from this first win.
        Assert.Equal(1, PlayerPrefs.GetInt("StarBoss4", 0));
        Assert.Equal(1, DailyQuestManager.boss_Value);

        // Next goes back to the boss menu, by the level choice.
        Commands.Run("click BtnNext");
        EngineHost.Run(0.2f);
        // isBackBoss stays false on this path back to the menu.
        Assert.Equal(("BossCampaign", false), (SceneManager.GetActiveScene().name, ItemManager.isBackBoss));
    }

    [Fact]
    public void AnAngryBossStaysAsFastIntoTheNextAngryPhase()
    {
        MGBossController boss = Fight(4, 1);
        // One flag per phase, by phase index: phase 0 calm, phases 1 and 2 angry.
        boss.phaseAngry = new[] { false, true, true };
        // 5 s past phase 0's clock, so phase 1 is on and its anger has already raised the speed.
        EngineHost.Run(boss.curPhaseDur + 5f);
        float speed = boss.anim.speed;
        foreach (MGBaseModule turret in boss.phase1Objs) turret.TakeDame(100000);
        EngineHost.Run(1.1f);
        Assert.Equal(2, boss.currentPhase);
        // Strictly faster: phase 2's anger raises the speed further from phase 1's and does not
        // start again from the calm speed.
        Assert.True(boss.anim.speed > speed);
    }

    [Fact]
    public void ABundledBossIsFoughtUnderItsNameAndIsWonOnlyByBeatingIt()
    {
        // The 21st boss comes in a bundle from the server: its name shows, and the ship it hits is lost.
        StartServer();
        // The server must run before the fight loads, because the boss comes from it.
        MGBossController boss = Fight(84, 1);
        Assert.Equal("Pulsar Hydra - I", Object.FindObjectOfType<NameBossView>().nameBoss.text);
        Player.Instance.canDie = true;
        // Waits at most 40 × 0.5 s = 20 s for the save-me dialog.
        for (int i = 0; i < 40 && !UIGameplay.instance.dialogSaveMe.activeSelf; i++) EngineHost.Run(0.5f);
        // Skipping the revive ends the run: a loss, and no star.
        Commands.Run("click BtnSkip");
        Assert.Equal((true, 0), (UIGameplay.instance.dialogLose.activeSelf, PlayerPrefs.GetInt("StarBoss84", 0)));

        // Fought again, it is won once its phases are beaten.
        boss = Fight(84, 1);
        // 10 s of play without beating the boss does not win it.
        EngineHost.Run(10f);
        Assert.Equal(GameManager.State.Playing, GameManager.state);
        foreach (MGBaseModule[] phase in new[] { boss.phase0Objs, boss.phase1Objs, boss.phase2Objs })
            foreach (MGBaseModule module in phase) module.TakeDame(1000000);
        // The log is taken only over these 5 s, so the earlier loss's entries do not show in it.
        string log = Log(() => EngineHost.Run(5f));
        Assert.Equal((GameManager.State.Win, 1), (GameManager.state, PlayerPrefs.GetInt("StarBoss84", 0)));
        // The win is logged as a win only.
        Assert.Contains("Analytics: Boss_W", log);
        Assert.DoesNotContain("Analytics: Boss_L", log);
    }

    [Fact]
    public void TheBossPartsHealSpawnHoldAndShield()
    {
        MGBossController boss = Fight(8, 1);
        EngineHost.Run(Scenes.PhaseTime + 0.5f);
        Assert.Equal(1, boss.currentPhase);

        // The hangar launches its healer drones, up to its limit of two.
        EngineHost.Run(6f);
        MGHealer[] drones = Object.FindObjectsOfType<MGHealer>();
        // Exactly two after 6 s: the launching stops at the limit.
        Assert.Equal(2, drones.Length);

        // They mend the weakest module.
        MGBaseModule wing = Module(boss, "WingRight");
        // Set through health and read back through hp; half of max makes this wing the weakest
        // module.
        wing.health = wing.maxHp / 2;
        EngineHost.Run(3f);
        Assert.All(drones, d => Assert.Same(wing, d.targetModule));
        // More than half plus 1, so a rounding difference does not pass for healing.
        Assert.True(wing.hp > wing.maxHp / 2 + 1);

        // The shield under the hangar stops the ship's bullets; the generator beside it takes them.
        MGBaseModule hangar = Module(boss, "Hangar"), generator = Module(boss, "ShieldGenerator");
        float hangarHp = hangar.hp, generatorHp = generator.hp;
        ShootAt(hangar, 1f);
        // Exactly equal: not one point gets through the shield.
        Assert.Equal(hangarHp, hangar.hp);
        ShootAt(generator, 1f);
        Assert.True(generator.hp < generatorHp);

        // The web holds the ship that flies into it and pulls it in, until the ship gets far enough away.
        boss.SwitchShotType(2);
        // 0.6 s gives the web time to appear after the switch to shot type 2.
        EngineHost.Run(0.6f);
        MGSpiderWeb web = Object.FindObjectOfType<MGSpiderWeb>();
        Vector3 near = web.transform.position + new Vector3(0.4f, 0, 0);
        Player.Instance.transform.position = near;
        EngineHost.Run(0.3f);
        Assert.Same(web, MGSpiderWeb.pullingWeb);
        Assert.True(web.objLink.activeSelf);
        // Pulled to within 0.4, closer than the 0.4 it was placed from.
        Assert.True(Vector3.Distance(Player.Instance.transform.position, web.transform.position) < 0.4f);
        Player.Instance.transform.position = web.transform.position + new Vector3(3.5f, 0, 0);
        // At 3.5 away, one frame is enough to let go.
        EngineHost.Frame();
        Assert.Null(MGSpiderWeb.pullingWeb);
        Assert.False(web.puller.enabled);

        // With the hangar's phase over, the spawner goes, and its drones with it.
        hangar.TakeDame(100000);
        generator.TakeDame(100000);
        // Phase 2 follows at once, with no frame run, once both phase-1 parts are dead.
        Assert.Equal(2, boss.currentPhase);
        EngineHost.Run(0.1f);
        Assert.Empty(Object.FindObjectsOfType<MGHealer>());
    }

    [Fact]
    public void TheBossMenuPagesThroughTheBossesAndOpensEachDifficultyOnlyPastItsGate()
    {
        DecodeData.Set(GAMESTATE.LEVEL_BOSS, 8);
        PlayerPrefs.SetInt("StarBoss4", 1);
        // The key is "CrystalDrop1" followed by the boss level: "CrystalDrop14".
        PlayerPrefs.SetInt("CrystalDrop1" + 4, 3);
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        OnlyBossTypeManager menu = OnlyBossTypeManager.instance;

        // It opens on the last boss reached (the second), without a star.
        Assert.Equal(("2", 1), (menu.txtLevelBoss.text, menu.indexBossView));
        Assert.DoesNotContain(menu.stars, s => s.activeSelf);
        Assert.True(menu.bossListView[1].gameObject.activeSelf);

        // The third is not reached yet: it will not open.
        Commands.Run("click BtnNext");
        // 0.6 s lets the page change finish before the text is read.
        EngineHost.Run(0.6f);
        Assert.Equal("3", menu.txtLevelBoss.text);
        Assert.False(menu.bossListView[1].gameObject.activeSelf);
        Commands.Run("click BtnEasy");
        Assert.True(DialogConfirm.Instance.gameObject.activeSelf);
        Assert.Equal("BossCampaign", SceneManager.GetActiveScene().name);
        // Hidden, so that later clicks reach the menu and not the dialog.
        DialogConfirm.Instance.gameObject.SetActive(false);

        // The first: its star, its crystals; hard needs two stars, medium one.
        Commands.Run("click BtnBack");
        EngineHost.Run(0.6f);
        Commands.Run("click BtnBack");
        EngineHost.Run(0.6f);
        Assert.Equal("1", menu.txtLevelBoss.text);
        Assert.Equal(new[] { true, false, false }, menu.stars.Select(s => s.activeSelf));
        Assert.Equal("3/" + SyncDataUtil.maxValueCr[0], menu.txtCurrentCrystal[0].text);
        // With one star, hard is refused and the scene stays.
        Commands.Run("click BtnHard");
        Assert.True(DialogConfirm.Instance.gameObject.activeSelf);
        Assert.Equal("BossCampaign", SceneManager.GetActiveScene().name);
        // One star is enough for medium, which loads the fight with level 4 and difficulty 2.
        Commands.Run("click BtnMedium");
        EngineHost.Run(0.1f);
        Assert.Equal(("LoadingBoss", 4, 2), (SceneManager.GetActiveScene().name, GameManager.levelScene, GameManager.difficultLevelBoss));

        // The fight shows the boss's name and difficulty for 4 s.
        EngineHost.Run(2.1f);
        NameBossView name = Object.FindObjectOfType<NameBossView>();
        Assert.Equal("Soklo Guardian - II", name.nameBoss.text);
        Assert.True(name.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal((1, 2), (name.levelBossNow, name.typeBossNow));
        // After the 4 s display the name is hidden.
        EngineHost.Run(4f);
        Assert.False(name.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ABossChestIsClaimedOnceAndOnlyWithAStar()
    {
        // The first boss is reached but has no star yet.
        DecodeData.Set(GAMESTATE.LEVEL_BOSS, 4);
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        UIRewardBoss reward = OnlyBossTypeManager.instance.uiRewardBoss;
        Assert.True(reward.objReward.activeSelf);
        Assert.Equal((true, "1000"), (reward.gold.activeSelf, reward.txtGold.text));
        Assert.False(reward.btnClaimReward.interactable);
        int gold = DecodeData.Get(GAMESTATE.GOLD, 0);
        Commands.Run("click BtnClaimReward");
        // The claim button is not interactable, so the click pays nothing.
        Assert.Equal(gold, DecodeData.Get(GAMESTATE.GOLD, 0));

        // With the boss's first star, the chest pays its gold, once.
        PlayerPrefs.SetInt("StarBoss4", 1);
        // Reloaded, so the menu reads the star set just above.
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        reward = OnlyBossTypeManager.instance.uiRewardBoss;
        Assert.True(reward.btnClaimReward.interactable);
        Commands.Run("click BtnClaimReward");
        Assert.Equal(gold + 1000, DecodeData.Get(GAMESTATE.GOLD, 0));
        Assert.False(reward.objReward.activeSelf);
        Assert.True(UIRewardAll.instance.panel.activeSelf);
        SceneManager.LoadScene("BossCampaign");
        EngineHost.Run(0.1f);
        // Another reload: the chest stays claimed.
        Assert.False(OnlyBossTypeManager.instance.uiRewardBoss.objReward.activeSelf);
    }
}
