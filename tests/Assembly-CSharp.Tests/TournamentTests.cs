using System;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tournament against the game server stand-in, whose clock runs with the game's frames from a set moment: the day's
// tournaments start on the hour, are played for 50 minutes and give out their rewards for 10.
public class TournamentTests : SceneTest
{
    /// <summary>
    /// Must be the same day that Tour sends as its date string.
    /// </summary>
    static readonly DateTime Day = new DateTime(2030, 5, 1);

    GameServer.Server server;
    int league;

    // The server runs its clock from the given time of the day; the player (signed in or not) has their id, name and level.
    void Start(TimeSpan timeOfDay, bool signedIn = true, int level = 12)
    {
        server = StartServer();
        DateTime start = Day + timeOfDay;
        // The server's time moves with the game's frames, so waits in the engine host move both
        // clocks together.
        server.Tournaments.Clock = () => start.AddSeconds(Time.realtimeSinceStartup);
        // isHacker is static and a flag from another test would block the run.
        HackChecker.isHacker = false;
        PlayerPrefs.SetString("currentID", "p1");
        PlayerPrefs.SetString("NameUser", "Ace");
        DecodeData.Set(GAMESTATE.LEVEL, level);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        if (signedIn) FB.LogInWithReadPermissions();
        else FB.LogOut();
        // The league comes from combat power and is read once here, so every Tour in the test
        // names the same league.
        league = (int)RoomManager.CalcCPRange();
    }

    // The player's league's tournament of the day that starts at start, as the game names it to the server.
    JsonObject Tour(string start) => new JsonObject { ["league"] = league, ["date"] = "2030-05-01", ["start"] = start };

    // What the server keeps of that tournament: {rewards, players, playerInfos}.
    JsonObject Detail(string start) => (JsonObject)server.Tournaments.ReadDetail(Tour(start))["detail"];

    // Another player joins the tournament that starts at start and sends a result.
    void Rival(string id, string start, int wave, string time)
    {
        JsonObject join = Tour(start);
        join["id"] = id;
        join["nickname"] = id;
        // req is the entry fee. Each join adds 1000 to the prize pool, so one rival gives 1,000.
        join["req"] = 1000;
        Assert.Equal(0, (int)server.Tournaments.Play(join)["status"]);
        JsonObject result = Tour(start);
        result["userScore"] = new JsonObject { ["id"] = id, ["nickname"] = id, ["wave"] = wave, ["maTime"] = time };
        Assert.Equal(0, (int)server.Tournaments.UpdateTop(result)["status"]);
    }

    static UITournament Screen() => UnityEngine.Object.FindObjectOfType<UITournament>();

    static bool Shows(EventState state) => Screen().statePanels[(int)state].activeSelf;

    static string[] Ranking(BaseRankItem[] items) =>
        items.Where(i => i.gameObject.activeSelf).Select(i => i.rank.text + " " + i.nickName.text).ToArray();

    static Enemy[] Enemies() => UnityEngine.Object.FindObjectsOfType<Enemy>();

    // Plays the run: clears each wave as it comes until the wave is reached.
    static void PlayTo(int wave)
    {
        // The loop is capped at 400 steps of 0.5 s, so a run that never reaches the wave fails the
        // assert below.
        for (int i = 0; i < 400 && SingletonGame<LevelManager>.Instance.GetWave() < wave; i++)
        {
            EngineHost.Run(0.5f);
            // 100000 damage clears any enemy present, so each wave ends as soon as it spawns.
            foreach (Enemy enemy in Enemies()) enemy.TakeDame(100000);
        }
        Assert.Equal(wave, SingletonGame<LevelManager>.Instance.GetWave());
    }

    // An enemy bullet falls onto the player's ship until its lives are gone.
    static void LoseAllLives()
    {
        // Capped at 20 rounds of 3 s each. Save Me is skipped so each lost life leads on to the
        // end dialog.
        for (int i = 0; i < 20 && !UIGameplay.instance.dialogEndless.activeSelf; i++)
        {
            if (UIGameplay.instance.dialogSaveMe.activeSelf) Commands.Run("click BtnSkip");
            else if (Player.Instance.gameObject.activeSelf)
            {
                Vector3 above = Player.Instance.transform.position + Vector3.up;
                PoolUtils.Spawn<EBull>("BullEnemy", above, Quaternion.identity).speed = 5f;
            }
            EngineHost.Run(3f);
        }
        Assert.True(UIGameplay.instance.dialogEndless.activeSelf);
    }

    [Fact]
    public void TheScreenShowsTheTournamentAndRefusesAJoinBelowItsLevelOrWithoutSignIn()
    {
        // At 10:20, 30 of the 50 minutes of play are left, hence "00:30:00".
        Start(new TimeSpan(10, 20, 0), signedIn: false, level: 5);
        Rival("r1", "10:00", 5, "01:10");
        SceneManager.LoadScene("Tournament");
        EngineHost.Run(0.5f);

        Assert.True(Shows(EventState.OnGoing));
        Assert.False(Shows(EventState.Ended));
        Assert.Equal("00:30:00", Screen().txtCountDown.text);
        Assert.Equal(("1", "1,000", "1,000"), (Screen().txtPlayers.text, Screen().txtRewards.text, Screen().txtFee.text));
        Assert.Equal(new[] { "1 r1" }, Ranking(Screen().rankItems));
        EngineHost.Run(1f);
        Assert.Equal("00:29:59", Screen().txtCountDown.text);

        Commands.Run("click BtnPlay");
        // Level 5 is below the 10 campaign levels the join needs.
        Assert.Equal("Pass 10 campaign levels first", DialogConfirm.Instance.textContent.text);
        DecodeData.Set(GAMESTATE.LEVEL, 12);
        Commands.Run("click BtnPlay");
        Assert.True(Screen().loginPopup.activeSelf);
        // Refused joins take no fee and add no player.
        Assert.Equal((5000, "1"), (DecodeData.Get(GAMESTATE.GOLD), Screen().txtPlayers.text));

        // Signed in from the screen, the player plays as who they signed in as.
        Commands.Run("click BtnLogin");
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.5f);
        Assert.Equal("Tournament", EngineHost.ActiveScene);
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.1f);
        // The 1000 fee leaves 5000 - 1000 = 4000. The server now counts 2 players and a 2000 pool.
        Assert.Equal(("LoadingTournament", 4000), (EngineHost.ActiveScene, DecodeData.Get(GAMESTATE.GOLD)));
        JsonObject detail = Detail("10:00");
        Assert.Equal((2, 2000), ((int)detail["players"], (int)detail["rewards"]));
        string signedIn = PlayerPrefs.GetString("currentID");
        // Signing in replaces currentID, and both the game state and the handler take the new id.
        Assert.NotEqual("p1", signedIn);
        Assert.Equal((signedIn, signedIn), (GAMESTATE.user_id, TournamentHandler.Instance.AsynUserInfo.id));
    }

    [Fact]
    public void FromHomeAPlayerNeverSignedInIsAskedToSignInAndThenJoins()
    {
        Start(new TimeSpan(10, 20, 0), signedIn: false);
        // An empty currentID is the never-signed-in case.
        PlayerPrefs.SetString("currentID", string.Empty);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnTournament");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnPlay");
        Assert.Equal(("Tournament", true), (EngineHost.ActiveScene, Screen().loginPopup.activeSelf));

        Commands.Run("click BtnLogin");
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.1f);
        Assert.Equal(("LoadingTournament", 4000), (EngineHost.ActiveScene, DecodeData.Get(GAMESTATE.GOLD)));
    }

    [Fact]
    public void ARunEndsInDialogEndTourAndItsScoreTakesItsRank()
    {
        Start(new TimeSpan(10, 20, 0));
        Rival("r1", "10:00", 5, "01:10");
        Rival("r2", "10:00", 2, "00:20");
        SceneManager.LoadScene("Tournament");
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { "1 r1", "2 r2" }, Ranking(Screen().rankItems));
        Commands.Run("click BtnPlay");
        EngineHost.Run(0.5f);
        Assert.True(GameManager.Instance.isTournament);

        PlayTo(4);
        LoseAllLives();
        DialogEndTour end = UIGameplay.instance.dialogEndless.GetComponent<DialogEndTour>();
        // The time shown is the run's timebonus.
        Assert.Equal(("4", TimeController.Instance.timebonus.ToString()), (end.txtWave.text, end.txtTime.text));
        EngineHost.Run(2.5f);
        Assert.Equal("4", end.txtHighWave.text);

        Commands.Run("click BtnHomeTournament");
        EngineHost.Run(0.5f);
        Assert.Equal("Tournament", EngineHost.ActiveScene);
        // Ace's wave 4 ranks between r1's 5 and r2's 2. Three fees make a 3,000 pool.
        Assert.Equal(new[] { "1 r1", "2 Ace", "3 r2" }, Ranking(Screen().rankItems));
        Assert.Equal(("3", "3,000", "2"), (Screen().txtPlayers.text, Screen().txtRewards.text, Screen().txtMyRank.text));
    }

    [Fact]
    public void WhenPlayEndsARankedPlayerClaimsTheRewardOnceAndTheirScoreRanksThemAllTime()
    {
        // At 10:49:20, 40 s of play remain.
        Start(new TimeSpan(10, 49, 20));
        Rival("r1", "10:00", 50, "20:00");
        Rival("r2", "10:00", 2, "00:20");
        foreach (var (id, score) in new[] { ("t1", 100), ("t2", 50) })
            server.Tournaments.UpdateTopAll(new JsonObject { ["user"] = new JsonObject { ["id"] = id, ["nickname"] = id, ["score"] = score } });
        SceneManager.LoadScene("Tournament");
        EngineHost.Run(0.5f);
        Assert.Equal("00:00:40", Screen().txtCountDown.text);
        Commands.Run("click BtnPlay");
        PlayTo(3);

        // Play stops on the hour: the run ends, its result is sent, and the tournament screen opens as it gives out its rewards.
        for (int i = 0; i < 80 && !DialogConfirm.Instance.gameObject.activeSelf; i++) EngineHost.Run(0.5f);
        Assert.Equal("The tournament has ended", DialogConfirm.Instance.textContent.text);
        Assert.Null(Screen());
        Commands.Run("click Ok");
        EngineHost.Run(0.5f);
        Assert.True(Shows(EventState.OnRewarding));
        Assert.Equal(new[] { "1 r1", "2 Ace", "3 r2" }, Ranking(Screen().rankItems));
        Assert.True(Screen().btnClaim.gameObject.activeSelf);

        // Second place: 20% of the prize pool, two epic chests and 80 points of all-time score.
        int gold = DecodeData.Get(GAMESTATE.GOLD);
        Commands.Run("click BtnClaim");
        EngineHost.Run(0.5f);
        Assert.Equal((gold + 600, 2), (DecodeData.Get(GAMESTATE.GOLD), ItemManager.Instance.ReadCode(GAMESTATE.EPIC_CHEST)));
        Assert.False(Screen().btnClaim.gameObject.activeSelf);
        Commands.Run("click BtnTop");
        EngineHost.Run(0.5f);
        // Ace's 80 points rank between t1's 100 and t2's 50.
        Assert.Equal(new[] { "1 t1", "2 Ace", "3 t2" }, Ranking(Screen().topItems));
        Assert.Equal("2", Screen().txtTopRank.text);
        // t0's 500 points push Ace down to third.
        server.Tournaments.UpdateTopAll(new JsonObject { ["user"] = new JsonObject { ["id"] = "t0", ["nickname"] = "t0", ["score"] = 500 } });
        Commands.Run("click BtnTop");
        EngineHost.Run(0.5f);
        string rank = null;
        TournamentHandler.Instance.ReadTopAllTournamentUser((top, r) => rank = r, false);
        Assert.Equal("3", rank);

        // Opened again, the screen has nothing more to claim.
        SceneManager.LoadScene("Tournament");
        EngineHost.Run(0.5f);
        Assert.True(Shows(EventState.OnRewarding));
        Assert.False(Screen().btnClaim.gameObject.activeSelf);
        Screen().ClickClaim();
        Assert.Equal(gold + 600, DecodeData.Get(GAMESTATE.GOLD));
    }

    [Fact]
    public void ARunTheHackCheckerFlagsIsNotSent()
    {
        Start(new TimeSpan(10, 20, 0));
        Rival("r1", "10:00", 5, "01:10");
        SceneManager.LoadScene("Tournament");
        EngineHost.Run(0.5f);
        Commands.Run("click BtnPlay");
        PlayTo(2);

        // Ten waves cannot be passed in the seconds played so far.
        HackChecker.instance.CheckTournamentResult(10);
        LoseAllLives();
        Assert.Equal("2", UIGameplay.instance.dialogEndless.GetComponent<DialogEndTour>().txtWave.text);
        JsonObject detail = Detail("10:00");
        Assert.Equal(new[] { "r1" }, ((JsonArray)detail["playerInfos"]).Select(p => (string)p["id"]).ToArray());
        // The fee was taken at the join, so the count stays 2 while playerInfos holds only r1.
        Assert.Equal(2, (int)detail["players"]);
    }
}
