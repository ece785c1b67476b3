/*
 * Drives the endless mode, the event mode and the event-coin shop through whole scenes on the
 * engine host, checking HUD text, saved prefs, the test game server's lists and the dialogs after
 * each step. The static helpers advance simulated time in fixed steps: ClearTo kills every enemy
 * until a given wave, HitPlayer drops one enemy bullet onto the ship, and OpenHome waits for the
 * home screen's event status. Each helper loop has an iteration cap, so a stuck scene ends in a
 * failed assertion rather than a hang. Tests that read leaderboards, scores or events start the
 * server first.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndlessTests : SceneTest
{
    static LevelManager Level => SingletonGame<LevelManager>.Instance;

    static Enemy[] Enemies() => UnityEngine.Object.FindObjectsOfType<Enemy>();

    /// <summary>
    /// One bool per HUD life icon, true where the icon is shown; a run starts as three trues, and
    /// one hit turns the last one false, as the asserts show.
    /// </summary>
    static bool[] Lives() => GameManager.Instance.groupLife.lifes.Select(l => l.activeSelf).ToArray();

    // Clears the waves as they come (as the player's shots would) until the run is at the wave; meanwhile the ship
    // cannot be lost.
    static void ClearTo(int wave)
    {
        // The ship is made unkillable for the loop and made mortal again after it, so enemy fire
        // during up to 400 half-second steps (200 s of game time) cannot end the run early.
        Player.Instance.canDie = false;
        for (int i = 0; i < 400 && Level.GetWave() < wave; i++)
        {
            EngineHost.Run(0.5f);
            foreach (Enemy enemy in Enemies()) enemy.TakeDame(1000000);
        }
        // The loop stops as soon as the wave is reached or passed, so this also fails if the cap
        // ran out or a wave was skipped.
        Assert.Equal(wave, Level.GetWave());
        Player.Instance.canDie = true;
    }

    // An enemy bullet falls onto the player's ship (once its shield, if any, is gone).
    static void HitPlayer()
    {
        // A ship still in its safe spell would shrug off the bullet, so this first waits up to 40
        // quarter-seconds (10 s) for SafeLife to clear.
        for (int i = 0; i < 40 && Player.Instance.SafeLife; i++) EngineHost.Run(0.25f);
        Vector3 above = Player.Instance.transform.position + Vector3.up;
        // Spawned one unit above the ship with a positive speed, the bullet reaches the ship
        // within the next half second.
        PoolUtils.Spawn<EBull>("BullEnemy", above, Quaternion.identity).speed = 5f;
        EngineHost.Run(0.5f);
    }

    // Event info as the home screen asks for it when it opens.
    static void OpenHome(int level)
    {
        DecodeData.Set(GAMESTATE.LEVEL, level);
        SceneManager.LoadScene("Home");
        // TimeEvent.status stays 0 until the home screen's event request is answered; up to 100
        // steps of 0.05 s (5 s) are allowed.
        for (int i = 0; i < 100 && TimeEvent.status == 0; i++) EngineHost.Run(0.05f);
    }

    [Fact]
    public void AnEndlessRunGoesOnWaveAfterWaveIsSavedInPauseResumedAndEndsPayingItsGold()
    {
        GameServer.Server server = StartServer();
        GAMESTATE.user_id = "player-1";
        GAMESTATE.name = "Ann";
        DecodeData.Set(GAMESTATE.GOLD, 0);
        PlayerPrefs.SetInt("SaveGameNew", 0);
        // A fixed seed keeps the generated waves the same from run to run, so wave counts and the
        // passed-boss list can be asserted exactly.
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("LoadingEndLess");
        EngineHost.Run(4f);
        Assert.Equal((1, 10), (Level.GetWave(), Level.GetNumOfWave()));
        Assert.Equal(new[] { true, true, true }, Lives());

        // The tenth wave brings the boss; past it the waves go round again.
        ClearTo(11);
        // Clearing to wave 11 passes the cycle's boss wave, and PassedBosses then holds a single
        // entry, 4.
        Assert.Equal(new object[] { 4 }, EndlessLevelGenerator.Instance.PassedBosses.ToArray());
        HitPlayer();
        Assert.Equal(new[] { true, true, false }, Lives());
        Assert.True(Player.Instance.gameObject.activeSelf);

        // Paused, the run is saved; a new load of the scene goes on from it.
        EngineHost.Run(4f);
        Commands.Run("click BtnPause");
        // Pausing writes the run: SaveGameNew becomes 1, EndlessWaveIndex keeps wave 11 and
        // SaveLife keeps the two lives left after the hit.
        Assert.Equal((1, 11, 2), (PlayerPrefs.GetInt("SaveGameNew"), PlayerPrefs.GetInt("EndlessWaveIndex"), PlayerPrefs.GetInt("SaveLife")));
        EngineHost.Run(0.1f);
        Commands.Run("click BtnPauseHome");
        EngineHost.Run(0.5f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("LoadingEndLess");
        EngineHost.Run(4f);
        Assert.Equal(11, Level.GetWave());
        Assert.Equal(new[] { true, true, false }, Lives());
        // A second load resumes wave 11 with the same two lives and puts SaveGameNew back to 0, so
        // the saved run is taken only once.
        Assert.Equal(0, PlayerPrefs.GetInt("SaveGameNew"));

        // The last lives lost, the run ends: the waves and the gold show, the gold is paid and counts for the quest.
        DailyQuestManager.endless_Quest = 15;
        DailyQuestManager.endless_Value = 0;
        // With two lives, the first hit leaves one; the 4 s before the second hit let the ship
        // come back, and the second hit opens the save-me dialog.
        HitPlayer();
        EngineHost.Run(4f);
        HitPlayer();
        Assert.True(UIGameplay.instance.dialogSaveMe.activeSelf);
        // Skipping the revive ends the run and opens the endless result dialog.
        Commands.Run("click BtnSkip");
        DialogEndless end = UIGameplay.instance.dialogEndless.GetComponent<DialogEndless>();
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal("11", end.txtWave.text);
        Assert.True(GameManager.goldMake > 0);
        // The total uses the "n0" format, thousands separated in the current culture, so 1234
        // would read "1,234".
        Assert.Equal(GameManager.goldMake.ToString("n0"), end.txtTotalGold.text);
        EngineHost.Run(1.5f);
        // GOLD was set to 0 at the start, so after 1.5 s it equals goldMake once the run's gold is
        // paid.
        Assert.Equal(GameManager.goldMake, DecodeData.Get(GAMESTATE.GOLD, 0));
        Assert.Equal(GameManager.goldMake, DailyQuestManager.endless_Value);
        // The stored highest wave is 10 while the dialog shows 11, one below the wave the run
        // ended on.
        Assert.Equal(10, PlayerPrefs.GetInt("highestEndlessWave"));
    }

    [Fact]
    public void TheEndlessPopupContinuesAPausedRunAtItsWaveOrStartsANewOneAtWaveOne()
    {
        PlayerPrefs.SetInt("SaveGameNew", 0);
        // The endless screen's popup, and the run its button starts; a run is left by pausing and going home.
        void Start(string button)
        {
            SceneManager.LoadScene("EndLessChose");
            Commands.Run("click BtnEndless");
            EngineHost.Run(0.5f);
            Commands.Run("click " + button);
            EngineHost.Run(4f);
        }
        void PauseHome()
        {
            Commands.Run("click BtnPause");
            EngineHost.Run(0.1f);
            Commands.Run("click BtnPauseHome");
            EngineHost.Run(0.5f);
        }
        // With SaveGameNew 0 there is no run to resume, so Continue leaves the player on
        // EndLessChose and BtnPlay then starts a fresh run.
        Start("BtnContinue");
        Assert.Equal("EndLessChose", SceneManager.GetActiveScene().name);
        Commands.Run("click BtnPlay");
        EngineHost.Run(4f);
        ClearTo(3);
        // Pausing and going home saves wave 3, which Continue resumes; later, Play starts over at
        // wave 1 even though a run is saved.
        PauseHome();
        Start("BtnContinue");
        Assert.Equal(3, Level.GetWave());
        PauseHome();
        Start("BtnPlay");
        Assert.Equal(1, Level.GetWave());
    }

    [Fact]
    public void AnEndlessRunsGoldCountsOnceInTheDailyTasks()
    {
        PlayerPrefs.SetInt("SaveGameNew", 0);
        SceneManager.LoadScene("LoadingEndLess");
        EngineHost.Run(4f);
        ClearTo(3);
        // Hits are dealt until the save-me dialog opens, at most five.
        for (int i = 0; i < 5 && !UIGameplay.instance.dialogSaveMe.activeSelf; i++) HitPlayer();
        Commands.Run("click BtnSkip");
        // The gold must be between 1 and half the per-mode cap, and goldEndless must equal it, so
        // the run is counted once and not twice.
        Assert.InRange(GameManager.goldMake, 1, DailyTaskManager.MAX_GOLD_PER_MODE / 2);
        Assert.Equal(GameManager.goldMake, DailyTaskManager.goldEndless);
    }

    [Fact]
    public void TheEndlessLeaderboardShowsEachTopPlayersNameWaveTimeAndFlag()
    {
        GameServer.Server server = StartServer();
        // The server's top starts with two players; Bob's 3723 s must read 1:02:03 (3600 + 120 +
        // 3) and Cid's 400 s 0:06:40.
        server.EndlessTop.Push(new System.Text.Json.Nodes.JsonObject { ["userId"] = "p2", ["name"] = "Bob", ["countryCode"] = "US", ["wave"] = 25, ["second"] = 3723 });
        server.EndlessTop.Push(new System.Text.Json.Nodes.JsonObject { ["userId"] = "p3", ["name"] = "Cid", ["countryCode"] = "FR", ["wave"] = 12, ["second"] = 400 });
        GAMESTATE.user_id = "p1";
        GAMESTATE.name = "Ann";
        PlayerPrefs.SetString("countryCode", "VN");

        // A run ends at wave 18 after 754 s: the run goes to the leaderboard, whose top comes back.
        SceneManager.LoadScene("EndLessChose");
        // A hand-made TimeController carries the 754 s sent with wave 18; 754 = 720 + 34 reads
        // 0:12:34.
        new GameObject("TimeController").AddComponent<TimeController>().timebonus = 754;
        EndlessLevelGenerator.SaveHighestWave(18);
        // Waits up to 5 s until GAMESTATE.ENDLESS holds the three players sent back.
        for (int i = 0; i < 100 && GAMESTATE.ENDLESS.Count < 3; i++) EngineHost.Run(0.05f);

        // The scene is loaded again so its rows are built from the fetched list.
        SceneManager.LoadScene("EndLessChose");
        EngineHost.Run(0.1f);
        Endless[] rows = UnityEngine.Object.FindObjectOfType<ControllerEndLess>().listUser.Select(r => r.GetComponent<Endless>()).ToArray();
        // Rows follow wave order 25, 18, 12 and the fourth row is hidden; flag sprites are named
        // from the lower-cased country code, so "US" gives "Flags/us".
        Assert.Equal(new[] { true, true, true, false }, rows.Take(4).Select(r => r.gameObject.activeSelf).ToArray());
        Assert.Equal(new[] { "Bob", "25", "1:02:03", "Flags/us" }, new[] { rows[0].name.text, rows[0].highWave.text, rows[0].time.text, rows[0].Flag.sprite.name });
        Assert.Equal(new[] { "Ann", "18", "0:12:34", "Flags/vn" }, new[] { rows[1].name.text, rows[1].highWave.text, rows[1].time.text, rows[1].Flag.sprite.name });
        Assert.Equal(new[] { "Cid", "12", "0:06:40", "Flags/fr" }, new[] { rows[2].name.text, rows[2].highWave.text, rows[2].time.text, rows[2].Flag.sprite.name });
    }

    [Fact]
    public void TheEventButtonShowsTheCountdownAndOpensTheEventOnlyForASignedInPlayerPastLevel3()
    {
        GameServer.Server server = StartServer();
        DateTime now = DateTime.UtcNow;
        // The event began an hour ago and ends in 3 h 25 min 30 s, so the countdown must read
        // "03:25" with an empty day text.
        server.Events.Schedule("Summer", now.AddHours(-1), now.AddHours(3).AddMinutes(25).AddSeconds(30), now.AddDays(2));
        // Logging out of Facebook and clearing user_id leave the player signed out.
        FB.LogOut();
        GAMESTATE.user_id = string.Empty;
        OpenHome(3);
        EngineHost.Run(0.1f);
        EventController events = EventController.instance;
        ButtonEvent world = UnityEngine.Object.FindObjectOfType<ButtonEvent>();
        Assert.Equal((2, "Summer", true), (TimeEvent.status, GAMESTATE.nameEvent, GAMESTATE.GetEvent));
        Assert.True(events.btnEvent.gameObject.activeSelf);
        Assert.Same(events.Eventstart, events.btnEvent.GetComponent<Image>().sprite);
        Assert.Equal(("", "03:25"), (events.txtDay.text, events.txtMinute.text));
        Assert.Same(world.Eventstart, world.imgEvent.sprite);
        Assert.Equal("03:25", world.txtMinute.text);

        // Not signed in: the sign-in popup; below level 4: told to play on.
        Commands.Run("click BtnEvent");
        Assert.True(PopupLoginFB.Instance.gameObject.activeSelf);
        Commands.Run("click BtnLogin");
        // Signing in through the popup sets user_id to FB.DefaultUserId.
        Assert.Equal((true, FB.DefaultUserId), (FB.IsLoggedIn, GAMESTATE.user_id));
        Commands.Run("click BtnEvent");
        EngineHost.Run(0.5f);
        // Signed in but at level 3, the button shows only this confirm text and stays on Home;
        // level 4 is the first that opens the event.
        Assert.Equal("Pass 3 campaign levels first", DialogConfirm.Instance.textContent.text);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);

        DecodeData.Set(GAMESTATE.LEVEL, 4);
        Commands.Run("click BtnEvent");
        // Waits up to 5 s for the scene change; the event scene starts on its level 1 with isEvent
        // set.
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name == "Home"; i++) EngineHost.Run(0.05f);
        Assert.Equal("Event", SceneManager.GetActiveScene().name);
        Assert.Equal((true, 1), (GameManager.Instance.isEvent, GameManager.levelScene));
    }

    [Fact]
    public void AnEventLevelWonShowsItsCoinsAndBonusAddsThemAndPushesTheScore()
    {
        GameServer.Server server = StartServer();
        GAMESTATE.user_id = "p1";
        GAMESTATE.name = "Ann";
        GAMESTATE.nameEvent = "Carnival";
        GetTopEvent.listTop.Clear();
        // Event prefs are keyed by the event name, so "Carnival" reads LevelCarnival and
        // coinCarnival; level 3 makes the scene start on level 3.
        DecodeData.Set("LevelCarnival", 3);
        DecodeData.Set("coinCarnival", 40);
        int joined = AchivermentManager.timeJoinEvent;
        UnityEngine.Random.InitState(7);
        SceneManager.LoadScene("Event");
        EngineHost.Run(0.1f);
        Assert.Equal((3, true), (GameManager.levelScene, GameManager.Instance.isEvent));
        // Enemies are killed in half-second steps with the ship immortal, up to 100 s, then 4.5 s
        // lets WaitWin become the win dialog.
        Player.Instance.canDie = false;
        for (int i = 0; i < 200 && GameManager.state != GameManager.State.WaitWin; i++)
        {
            EngineHost.Run(0.5f);
            foreach (Enemy enemy in Enemies()) enemy.TakeDame(1000000);
        }
        EngineHost.Run(4.5f);

        DialogEventGAme result = UIGameplay.instance.dialogWin.GetComponent<DialogEventGAme>();
        Assert.True(result.gameObject.activeSelf);
        // The dialog shows 10 event coins plus a 200 bonus, 210 in all; the 40 coins held before
        // become 250 and the event level goes from 3 to 4.
        Assert.Equal(new[] { TimeController.Instance.timebonus.ToString(), "10", "200", "210" },
            new[] { result.time.text, result.eventCoin.text, result.bonus.text, result.total.text });
        Assert.Equal((250, 4), (DecodeData.Get("coinCarnival", 0), DecodeData.Get("LevelCarnival", 0)));
        Assert.Equal(joined + 1, AchivermentManager.timeJoinEvent);
        // The score push is awaited up to 5 s; the list then holds only this player, ranked 1,
        // with the new coins and level.
        for (int i = 0; i < 100 && GetTopEvent.listTop.Count == 0; i++) EngineHost.Run(0.05f);
        UserEvent me = Assert.Single(GetTopEvent.listTop);
        Assert.Equal(("p1", "Ann", 250, 4, 1), (me.id, me.name, me.coin, me.level, GetTopEvent.rank));

        // Home loads the event's next level once, with no offer break after it.
        AdmobManager.Instance.handler = new AdShowHandler("i", 0, 0);
        ItemManager.typeInappShow = 0;
        Commands.Run("click BtnHomeWin");
        Assert.Equal(("Event", 4, 0), (SceneManager.GetActiveScene().name, GameManager.levelScene, ItemManager.typeInappShow));
    }

    [Fact]
    public void EventCoinsBuyEachPackOnceAndNotWhenShort()
    {
        GAMESTATE.nameEvent = "Carnival";
        // At 5500 coins pack 5 is affordable and pack 7 is not, which the deactive overlays show.
        DecodeData.Set("coinCarnival", 5500);
        DecodeData.Set(GAMESTATE.GOLD, 0);
        DecodeData.Set(GAMESTATE.CRYSTAl, 0);
        SceneManager.LoadScene("Event");
        EngineHost.Run(0.1f);
        Manager manager = Manager.Instance;
        // packs is indexed from zero, so packs[4] is the fifth pack, the one clicked as "Pack5".
        ExchangeAward pack5 = manager.packs[4], pack7 = manager.packs[6];
        Assert.Equal("5,500", manager.txtCoin.text);
        Assert.Equal((false, true), (pack5.deactive.activeSelf, pack7.deactive.activeSelf));

        Commands.Run("click Pack5");
        // Pack 5 takes 5000 coins (5500 down to 500) and gives 10000 gold and 10 crystals; the
        // bought pack is then hidden and marked done.
        Assert.Equal((500, 10000, 10), (DecodeData.Get("coinCarnival", 0), DecodeData.Get(GAMESTATE.GOLD, 0), DecodeData.Get(GAMESTATE.CRYSTAl, 0)));
        Assert.Equal(("500", false, true), (manager.txtCoin.text, pack5.gameObject.activeSelf, pack5.exchageDone.activeSelf));

        // Too dear: refused.
        pack7.ClickExchange();
        Assert.Equal((500, 10000), (DecodeData.Get("coinCarnival", 0), DecodeData.Get(GAMESTATE.GOLD, 0)));

        // With coins again, the bought pack stays bought.
        manager.UpdateEventCoin(20000);
        SceneManager.LoadScene("Event");
        EngineHost.Run(0.1f);
        manager = Manager.Instance;
        Assert.Equal(("20,500", false, true), (manager.txtCoin.text, manager.packs[4].gameObject.activeSelf, manager.packs[4].exchageDone.activeSelf));
        Assert.False(manager.packs[6].deactive.activeSelf);
    }
}
