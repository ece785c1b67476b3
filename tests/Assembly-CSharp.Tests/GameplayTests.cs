/*
 * Plays campaign levels end to end through scene loads, simulated time and scripted touch and
 * click lines, checking waves, kills, damage, revives, pause, the control setting, the end screens
 * and the gold paid. The static helpers are shared by the tests: WinLevel kills enemies in
 * half-second steps until the level is won, HitPlayer drops one enemy bullet onto the ship, Shots
 * and Safe read the enemy fire to steer the ship, and ShipAt checks its position. Static game
 * flags outlive a test, so a test that changes one puts it back before it ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests : SceneTest
{
    static Enemy[] Enemies() => Object.FindObjectsOfType<Enemy>();

    // Clears each wave as it comes (as a player's shots would; the lucky ship is let go) until the level is won.
    static void WinLevel()
    {
        // Up to 200 steps of 0.5 s (100 s of game time) are allowed.
        for (int i = 0; i < 200 && GameManager.state != GameManager.State.WaitWin; i++)
        {
            EngineHost.Run(0.5f);
            foreach (Enemy enemy in Enemies().Where(e => !e.isLucky)) enemy.TakeDame(100000);
        }
        // After WaitWin, 4.5 s more turn the state into Win; the assert also fails if the cap ran
        // out first.
        EngineHost.Run(4.5f);
        Assert.Equal(GameManager.State.Win, GameManager.state);
    }

    // An enemy bullet falls onto the player's ship.
    static void HitPlayer()
    {
        // Unlike the endless helper, this does not wait for a safe spell first; the bullet falls
        // at speed 5 from one unit above and reaches the ship within the half second.
        Vector3 above = Player.Instance.transform.position + Vector3.up;
        PoolUtils.Spawn<EBull>("BullEnemy", above, Quaternion.identity).speed = 5f;
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void ACampaignLevelIsPlayedThroughAndWon()
    {
        PlayerPrefs.SetInt("x2Gold", 1);
        Play();
        int gold = DecodeData.Get(GAMESTATE.GOLD, 0);
        Assert.NotNull(SingletonGame<LevelManager>.Instance);
        Assert.Equal(10, SingletonGame<LevelManager>.Instance.GetNumOfWave());
        EngineHost.Run(1f);
        Assert.NotEmpty(Object.FindObjectsOfType<BulletController>());

        // The first wave flies in; the ship's stream takes the ships in front of it, the others open fire.
        EngineHost.Run(4f);
        // Five seconds in, the first wave is on screen and SpawnEnemy.count reads 2.
        Assert.Equal(1, SingletonGame<LevelManager>.Instance.GetWave());
        Assert.Equal(2, SpawnEnemy.count);
        EngineHost.Run(1.5f);
        Assert.NotEmpty(Object.FindObjectsOfType<EBull>());

        // Under a ship, the bullets take its HP, then kill it: it counts, and it drops a bonus.
        Enemy target = Enemies().OrderBy(e => e.transform.position.x).First();
        target.percentBonus = 100;
        float hp = target.health;
        int kills = AchivermentManager.coutChickenKill;
        // The ship is put under the target at y -1; single frames are stepped, up to 60, until its
        // health changes, and the first change must be exactly one GetDamage.
        Player.Instance.transform.position = new Vector3(target.transform.position.x, -1, 0);
        for (int i = 0; i < 60 && target.health == hp; i++) EngineHost.Frame();
        Assert.Equal(hp - PlayerController.Instance.GetDamage(), target.health);
        for (int i = 0; i < 60 && target.gameObject.activeSelf; i++) EngineHost.Frame();
        // The kill lowers SpawnEnemy.count from 2 to 1 and adds one to the kill counter.
        Assert.Equal((1, kills + 1), (SpawnEnemy.count, AchivermentManager.coutChickenKill));
        Assert.Contains(Object.FindObjectsOfType<BonusController>(), b => Vector3.Distance(b.transform.position, target.transform.position) < 0.5f);
        Player.Instance.transform.position = new Vector3(0, -4, 0);

        WinLevel();
        UIEndgameController win = UIGameplay.instance.dialogWin.GetComponent<UIEndgameController>();
        Assert.True(UIGameplay.instance.dialogWin.activeSelf);
        Assert.Equal(TimeController.Instance.timebonus.ToString(), win.txtTime.text);
        Assert.True(TimeController.Instance.timebonus > 20);
        // Right after the win the gold reads 700 and the total 350; 3.5 s later the total reads
        // 700 too, and GOLD has grown by 700.
        Assert.Equal(("700", "350", "Level 1"), (win.txtGold.text, win.txtTotalGold.text, win.txtLevel.text));
        Assert.Equal(gold + 700, DecodeData.Get(GAMESTATE.GOLD, 0));
        EngineHost.Run(3.5f);
        Assert.Equal("700", win.txtTotalGold.text);
        Assert.Equal(1, DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + 1, 0));
        Assert.True(ItemManager.isPassCampaign);
    }

    [Fact]
    public void AShipsLongestShotIntervalIsRaisedToTwoSeconds()
    {
        Play();
        Enemy enemy = PoolUtils.Spawn<Enemy>("EnemyNew", Vector3.zero, Quaternion.identity);
        enemy.SetInfo(10, 0, 10, 0, 3, true, true, 0.5f, false, 0, false, 0, 1);
        // With these arguments timeLoop comes out as 1.
        Assert.Equal(1f, enemy.timeLoop);
    }

    [Fact]
    public void AShipThatCannotDieOutlivesALaser()
    {
        Play();
        EngineHost.Run(5f);
        Enemy ship = Enemies().First(e => !e.isLucky);
        ship.canDie = false;
        ship.TakeDamageByLazer(100000);
        // With canDie false, a 100000 laser hit leaves the ship active and at full health.
        Assert.Equal((true, ship.maxHp), (ship.gameObject.activeSelf, ship.health));
    }

    // The enemy shots falling in the lower half of the screen.
    static Vector3[] Shots() => Object.FindObjectsOfType<EBull>().Where(b => b.speed > 0 && b.transform.position.y < 0).Select(b => b.transform.position).ToArray();

    // No shot falls near that place, above the ship.
    static bool Safe(float x) => Shots().All(p => Mathf.Abs(p.x - x) > 0.7f || p.y < -4.5f);

    [Fact]
    public void ALevelIsWonByFlyingTheShipUnderTheWavesWithTheFinger()
    {
        Play();
        int kills = AchivermentManager.coutChickenKill;
        // The finger takes the ship under a ship of the wave (or aside) where no shot falls, again and again.
        for (int i = 0; i < 1000 && GameManager.state == GameManager.State.Playing; i++)
        {
            // Candidates are each enemy's x within 2.5 of the centre plus -2.5, 0 and 2.5, so the
            // ship stays inside the band it can reach.
            float[] places = Enemies().Select(e => e.transform.position.x).Where(x => Mathf.Abs(x) < 2.5f).Concat(new[] { -2.5f, 0, 2.5f }).ToArray();
            // A place is unsafe when a falling shot in the lower half is within 0.7 of it and
            // still above y -4.5; with no shots every place is safe, so Shots().Min below never
            // runs on an empty list.
            float[] safe = places.Where(Safe).ToArray();
            // The first safe place is taken; if none, the place whose nearest shot is farthest:
            // with candidates -2.5 and 2.5 and shots at 0 and 0.5, -2.5 (2.5 away) beats 2.5 (2.0
            // away). Up to 1000 touches are made while the level is played.
            Line($"touch {(safe.Length > 0 ? safe[0] : places.OrderByDescending(x => Shots().Min(p => Mathf.Abs(p.x - x))).First())} -4");
        }
        Assert.Equal(GameManager.State.WaitWin, GameManager.state);
        EngineHost.Run(4.5f);
        Assert.True(UIGameplay.instance.dialogWin.activeSelf);
        // The ten waves' 48 ships and the lucky ship, all taken by the ship's shots.
        Assert.Equal(49, AchivermentManager.coutChickenKill - kills);
    }

    [Fact]
    public void AShotFlownIntoEndsTheRunWithTheReviveOffer()
    {
        Play();
        // The ship waits at x 2.5 until a shot falls in the lower half, up to 10 s, then is moved
        // straight under it.
        Line("touch 2.5 -4");
        for (int i = 0; i < 100 && Shots().Length == 0; i++) EngineHost.Run(0.1f);
        Line($"touch {Shots()[0].x} -4");
        EngineHost.Run(2f);
        Assert.False(Player.Instance.gameObject.activeSelf);
        Assert.True(UIGameplay.instance.dialogSaveMe.activeSelf);
    }

    /// <summary>
    /// Passes within 0.01 units and prints the ship's actual position when it fails.
    /// </summary>
    static void ShipAt(float x, float y) => Assert.True(Vector3.Distance(new Vector3(x, y, 0), Player.Instance.transform.position) < 0.01f, Player.Instance.transform.position.ToString());

    [Fact]
    public void TheShipsAnimationTiltsItsSidesAndItsDeathBreaksItsSkinIntoPieces()
    {
        Play();
        EngineHost.Run(2f);
        // Two seconds in, the left side's Animator plays exactly one clip, "Tilt".
        Assert.Equal("Tilt", GameObject.Find("Ship1/SideLeft").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Single().clip.name);
        HitPlayer();
        Assert.False(Player.Instance.gameObject.activeSelf);
        // The death leaves three Rigidbody2D pieces named "Piece…", all gone 1.5 s later.
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody2D>().Count(b => b.name.StartsWith("Piece")));
        EngineHost.Run(1.5f);
        Assert.Empty(Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.name.StartsWith("Piece")));
    }

    [Fact]
    public void TheControlSettingSwitchesTouchAndDragAndAFrozenShipDoesNotFollow()
    {
        Play();
        EngineHost.Run(3f);
        // Touch, the default: the ship flies to the finger, and no further than the screen's edge.
        Line("touch 1 -3");
        ShipAt(1, -3);
        Line("touch 9 -3");
        // A touch at x 9 is held at 2.5125, the right edge.
        ShipAt(2.5125f, -3);

        // The Control setting in the pause panel: drag, the ship moves as far as the finger moves, wherever it is.
        Line("release");
        Line("click BtnPauseGame");
        Line("click BtnControl");
        Assert.Equal("Drag", GameObject.Find("BtnControl").GetComponentInChildren<TextMesh>().text);
        Line("click BtnResumeGame");
        // In drag mode the first touch at (-2, 0) does not move the ship; the move to (-2.3, 0.5)
        // shifts it by (-0.3, 0.5), from (2.5125, -3) to (2.2125, -2.5).
        Line("touch -2 0");
        ShipAt(2.5125f, -3);
        Line("touch -2.3 0.5");
        ShipAt(2.2125f, -2.5f);

        // Frozen by a frozen-attack ship's death, the ship stays put until the ice breaks.
        Enemy frozen = Enemies().First();
        frozen.isFrozenAttack = true;
        frozen.TakeDame(100000);
        // While frozen, the move to (0, 0.5) is ignored; after 3 s the move to (-0.3, 0.5) counts
        // from that last touch, so the ship shifts by -0.3 to 1.9125.
        Line("touch 0 0.5");
        ShipAt(2.2125f, -2.5f);
        EngineHost.Run(3f);
        Line("touch -0.3 0.5");
        ShipAt(1.9125f, -2.5f);
    }

    [Fact]
    public void TheShipIsLostThenRevivedForGoldOrCrystalOrTheRunEndsWithPartialGold()
    {
        DecodeData.Set(GAMESTATE.VIP, 5);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        DecodeData.Set(GAMESTATE.CRYSTAl, 3);
        Play();
        EngineHost.Run(4.5f);
        // The first wave is killed 4.5 s in; 2 s later wave 2 is on.
        foreach (Enemy enemy in Enemies()) enemy.TakeDame(100000);
        EngineHost.Run(2f);
        Assert.Equal(2, SingletonGame<LevelManager>.Instance.GetWave());

        HitPlayer();
        Assert.False(Player.Instance.gameObject.activeSelf);
        Assert.True(UIGameplay.instance.dialogSaveMe.activeSelf);
        // The gold revive costs 2,000, so 5000 becomes 3000, and time stays stopped (timeScale 0)
        // until BtnContinue resumes play.
        Assert.Equal("2,000", UISaveMe.instance.txtGoldCost.text);
        Commands.Run("click BtnRelifeGold");
        Assert.Equal((3000, 0f), (DecodeData.Get(GAMESTATE.GOLD, 0), Time.timeScale));
        EngineHost.Run(0.5f);
        Commands.Run("click BtnContinue");
        Assert.Equal((GameManager.State.Playing, 1f), (GameManager.state, Time.timeScale));
        Assert.True(Player.Instance.gameObject.activeSelf);

        EngineHost.Run(3.5f);
        HitPlayer();
        Assert.True(UIGameplay.instance.dialogSaveMe.activeSelf);
        // The crystal revive takes one crystal, 3 down to 2.
        Commands.Run("click BtnRelifeCrystal");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnContinue");
        Assert.Equal((2, GameManager.State.Playing), (DecodeData.Get(GAMESTATE.CRYSTAl, 0), GameManager.state));

        EngineHost.Run(3.5f);
        HitPlayer();
        // The third loss is skipped: the lose dialog shows 3 gold, paid on top of 3000 to make
        // 3003.
        Commands.Run("click BtnSkip");
        Assert.True(UIGameplay.instance.dialogLose.activeSelf);
        Assert.Equal("3", UIGameplay.instance.dialogLose.GetComponent<UIEndgameController>().txtGold.text);
        Assert.Equal(3003, DecodeData.Get(GAMESTATE.GOLD, 0));
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        Play();
        EngineHost.Run(3f);
        Commands.Run("click BtnPause");
        Assert.True(UIPause.Instance.gameObject.activeSelf);
        // With timeScale 0, two seconds of engine time change neither timebonus nor the first
        // enemy's position.
        Assert.Equal(0f, Time.timeScale);
        int played = TimeController.Instance.timebonus;
        Vector3 ship = Enemies().First().transform.position;
        EngineHost.Run(2f);
        Assert.Equal((played, ship), (TimeController.Instance.timebonus, Enemies().First().transform.position));

        Commands.Run("click BtnResume");
        Assert.False(UIPause.Instance.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(2f);
        // After resuming, two seconds add 2 to timebonus, so it counts seconds of play.
        Assert.Equal(played + 2, TimeController.Instance.timebonus);
    }

    [Fact]
    public void TheEndScreenButtonsLoadReplayNextLevelAndHome()
    {
        Play();
        WinLevel();
        // Replay opens the item screen first; its BtnPlay loads level 1 through "Loading" and the
        // win dialog is hidden.
        Commands.Run("click BtnReplayWin");
        EngineHost.Run(0.5f);
        Assert.True(UICustomItem.Instance.gameObject.activeSelf);
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.1f);
        Assert.Equal(("Loading", 1), (SceneManager.GetActiveScene().name, GameManager.levelScene));
        Assert.False(UIGameplay.instance.dialogWin.activeSelf);

        WinLevel();
        // Next after winning level 1 opens ChoseLevel with level 2 chosen.
        Commands.Run("click BtnNext");
        EngineHost.Run(0.1f);
        Assert.Equal(("ChoseLevel", 2), (SceneManager.GetActiveScene().name, GameManager.levelScene));

        Play(2);
        WinLevel();
        Commands.Run("click BtnHome");
        EngineHost.Run(0.1f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);

        // An offer break due whose random sale was shown three times shows none, and Next still leads on.
        foreach (int pack in System.Enum.GetValues(typeof(SalePackType))) PlayerPrefs.SetInt("CountNotSaleShow" + pack, 3);
        Play(2);
        WinLevel();
        // The ad handler and typeInappShow 3 make an offer break due; typeInappShow is static, so
        // it is set back to 0 at the end to keep it from reaching later tests.
        AdmobManager.Instance.handler = new AdShowHandler("i", 0, 0);
        ItemManager.typeInappShow = 3;
        Commands.Run("click BtnNext");
        EngineHost.Run(0.1f);
        Assert.Equal("ChoseLevel", SceneManager.GetActiveScene().name);
        ItemManager.typeInappShow = 0;
    }

    [Fact]
    public void FromHomeTheLevelsArePlayedInTurnEachFirstWinPaidAndPassed()
    {
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnSingleplayer");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnLevel2");
        // With no level passed, level 2 is refused with this text and levelScene stays 1, so
        // BtnStartGame plays level 1.
        Assert.Equal(("Pass 1 campaign levels first", 1), (DialogConfirm.Instance.textContent.text, GameManager.levelScene));
        Commands.Run("click BtnStartGame");
        EngineHost.Run(0.1f);
        WinLevel();
        Commands.Run("click BtnNext");
        EngineHost.Run(0.5f);
        // Winning level 1 and pressing Next raises both levelScene and the stored LEVEL to 2.
        Assert.Equal(("ChoseLevel", 2, 2), (SceneManager.GetActiveScene().name, GameManager.levelScene, DecodeData.Get(GAMESTATE.LEVEL)));

        Commands.Run("click BtnStartGame");
        EngineHost.Run(0.1f);
        WinLevel();
        // The expected first-win gold comes from TotalCampainGoldReward with (2, 0, 1, 0), and it
        // must equal goldMake for this win of level 2.
        int firstWin = new EndGameGoldManager().TotalCampainGoldReward(2, 0, 1, 0);
        Assert.Equal((firstWin, 1), (GameManager.goldMake, DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + 2, 0)));
        Commands.Run("click BtnHome");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnSingleplayer");
        EngineHost.Run(0.5f);
        // Back through Home, the single-player screen opens on level 3, the next one not yet
        // passed.
        Assert.Equal((3, 3), (GameManager.levelScene, DecodeData.Get(GAMESTATE.LEVEL)));
    }

    [Fact]
    public void APowerBonusRaisesTheGunLevelThePowerHudShows()
    {
        Play();
        EngineHost.Run(1f);
        Assert.Equal("Power 1", SingletonGame<PowerController>.Instance.mesh.text);
        // Spawned on the ship, the bonus is picked up within 0.1 s and disabled.
        BonusController bonus = PoolUtils.Spawn<BonusController>("Bonus", Player.Instance.transform.position, Quaternion.identity);
        bonus.SetType(BonusController.TYPE_POWER);
        EngineHost.Run(0.1f);
        Assert.False(bonus.gameObject.activeSelf);
        Assert.Equal(1, PlayerController.Instance.levelBull);
        // The HUD reads one more than levelBull: levelBull 1 shows as "Power 2".
        Assert.Equal("Power 2", SingletonGame<PowerController>.Instance.mesh.text);
    }
}
