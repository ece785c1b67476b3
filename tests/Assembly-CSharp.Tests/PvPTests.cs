/*
 * Checks the PvP level generator, the HP floor and the effect pools directly, then plays whole
 * matches from the endless screen's buttons against a game server started for each test. Other
 * players enter rooms through PhotonRoomServer calls, each carrying serialized PvPPlayerData, and
 * the game reads that data to fill the room. EndlessScreen sets the player's level, gold and
 * crystals before the scene loads, and sets combat power after it. Most steps click a button and
 * then advance EngineHost time so that timed steps such as the room wait and the match start can
 * run. Dispose leaves the room, destroys the flow handler and clears the static ItemManager and
 * RoomManager values that later tests read.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// PvP: the level data, pools and HP rules; and matches from the endless screen's PvP buttons, where the other players
// are other copies of the game, reaching the rooms the Photon stand-in keeps in the game server stand-in.
public class PvPTests : SceneTest, IDisposable
{
    [Fact]
    public void LevelDataHas48WavesWithABossEverySixthAndRoundTrips()
    {
        PvPLevelGenerator generator = PvPLevelGenerator.Instance;
        generator.CreateLevelData(CPRange.Range_3);
        PvPLevelData[] levels = generator.Levels;
        Assert.Equal(48, levels.Length);
        // (i + 1) % 6 == 0 marks waves 6, 12, …, 48 as bosses, so index 5 is the first boss wave
        // and 8 of the 48 waves are bosses.
        Assert.All(Enumerable.Range(0, 48), i => Assert.Equal((i + 1) % 6 == 0, levels[i].B));
        // A boss wave's L must be a multiple of 4 and its W must lie between 1 and
        // BossMode.Medium. Other waves take W from 1 to 10.
        Assert.All(levels.Where(l => l.B), l => Assert.True(l.L % 4 == 0 && l.W >= 1 && l.W <= (int)BossMode.Medium));
        Assert.All(levels.Where(l => !l.B), l => Assert.InRange(l.W, 1, 10));
        // A boss wave's path joins L and W with a dash under DataBossCampaign. For example, L 8
        // and W 2 give LevelBoss8-2.
        Assert.Equal("DataBossCampaign/LevelBoss" + levels[5].L + "-" + levels[5].W, levels[5].ToLevelNamePath());

        // ToJsonString followed by ParseLevelData must rebuild the same (L, W, B) triples in the
        // same order. The match test below expects that same JSON to reach a joining player.
        generator.ParseLevelData(generator.ToJsonString());
        Assert.Equal(levels.Select(l => (l.L, l.W, l.B)), generator.Levels.Select(l => (l.L, l.W, l.B)));
    }

    [Fact]
    public void LevelDataForAnyLeagueStaysWithinTheBossLevels()
    {
        // Only Range_1, Range_5 and Range_6 are sampled. For each of them, every boss level must
        // fall between 4 and 116.
        foreach (CPRange range in new[] { CPRange.Range_1, CPRange.Range_5, CPRange.Range_6 })
        {
            PvPLevelGenerator.Instance.CreateLevelData(range);
            Assert.All(PvPLevelGenerator.Instance.Levels.Where(l => l.B), l => Assert.InRange(l.L, 4, 116));
        }
    }

    [Fact]
    public void MinimumHPGrowsPerLeagueAndWave()
    {
        // League_1 at wave 0 gives a floor of exactly 5. SuperLeague at wave 10 gives 30, compared
        // to three decimal places.
        Assert.Equal(5f, PVPHPCustomize.GetMinHP(LeagueType.League_1, 0));
        Assert.Equal(30f, PVPHPCustomize.GetMinHP(LeagueType.SuperLeague, 10), 3);
    }

    [Fact]
    public void PoolsSpawnAndDespawnForReuse()
    {
        // The builder is registered before the pool scene loads, so the first Spawn of EffHitBull8
        // can create an instance.
        EngineHost.RegisterPrefab("EffHitBull8", () => new GameObject("EffHitBull8"));
        Load(() => new GameObject("Pools").AddComponent<SpawnPool>().poolName = PoolUtils.POOL_KEY);
        Transform first = PoolUtils.Spawn("EffHitBull8", new Vector3(1, 2, 0), Quaternion.identity);
        Assert.Equal((true, new Vector3(1, 2, 0)), (first.gameObject.activeSelf, first.position));
        PoolUtils.Despawn(first);
        Assert.False(first.gameObject.activeSelf);
        Transform again = PoolUtils.Spawn("EffHitBull8", Vector3.zero, Quaternion.identity);
        // A Spawn after a Despawn hands back the same Transform, so pooled objects are reused
        // rather than rebuilt.
        Assert.Same(first, again);
        // A 0.5 s delayed despawn leaves the object active at 0.3 s and inactive at 0.6 s.
        PoolUtils.Despawn(again, 0.5f);
        EngineHost.Run(0.3f);
        Assert.True(again.gameObject.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(again.gameObject.activeSelf);
    }

    // ---- matches ----

    const string PlayerDataKey = "pvpPlayerData";

    /// <summary>
    /// Invokes the onClick listeners of the button found by that name directly, so the button's
    /// interactable flag is not consulted.
    /// </summary>
    static void Click(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Gives the dialog text only while the dialog is active and null otherwise, so an assert on it
    /// also checks that the dialog is open.
    /// </summary>
    static string Shown() => DialogConfirm.Instance.gameObject.activeSelf ? DialogConfirm.Instance.textContent.text : null;

    // The endless screen, with the game server stand-in, for a player of that level and gold.
    void EndlessScreen(int level, int gold, int crystal = 0)
    {
        // The server starts before the scene loads so the endless screen's requests can reach it.
        // Combat power 250000 is only set after 0.3 s of the loaded scene have run.
        StartServer();
        DecodeData.Set(GAMESTATE.LEVEL, level);
        DecodeData.Set(GAMESTATE.GOLD, gold);
        DecodeData.Set(GAMESTATE.CRYSTAl, crystal);
        PlayerPrefs.SetString("NameUser", "Ace");
        SceneManager.LoadScene("EndLessChose");
        EngineHost.Run(0.3f);
        ItemManager.combatPower = 250000;
    }

    // Another copy of the game enters the room with its data.
    static int OtherEnters(string room, int maxPlayers, string name, int pvpPoint = 100)
    {
        var properties = new Hashtable();
        // Stores the other player's data as JSON under the pvpPlayerData key, in the same form the
        // game reads from room members.
        properties[PlayerDataKey] = JsonConvert.SerializeObject(new PvPPlayerData { id = name, name = name, life = 3, pvpPoint = pvpPoint, ownedShip = 3, countryCode = "us" });
        // JoinOrCreateRoom makes the room when none exists yet, so others can be in a room before
        // this client arrives, as the 2vs2 join-third test needs.
        PhotonRoomServer.JoinResult joined = PhotonRoomServer.JoinOrCreateRoom(room, maxPlayers, properties);
        Assert.True(joined.joined);
        // The actor number names this member in later Receive, SetPlayerProperties and LeaveRoom
        // calls.
        return joined.actorNr;
    }

    /// <summary>
    /// Keeps only the event messages queued for that actor and requires exactly one, whose content
    /// is the level JSON. Single throws if none or several arrived.
    /// </summary>
    static string LevelDataSentTo(string room, int actorNr) =>
        PhotonRoomServer.Receive(room, actorNr).Where(m => m.kind == PhotonRoomServer.MessageKind.Event).Select(m => (string)m.content).Single();

    [Fact]
    public void QuickPlay1vs1ChecksTheBetFindsARoomByTheServersFilterAndStartsOnceBothAreIn()
    {
        // With level 5 and 500 gold, the 1000 gold bet is refused with "Not enough gold", and the
        // dialog's yes opens the in-app shop.
        EndlessScreen(5, 500);
        Click("Btn1vs1");
        EngineHost.Run(0.5f);
        Click("BtnGold1000");
        EngineHost.Run(0.5f);
        Assert.Equal("Not enough gold", Shown());
        DialogConfirm.Instance.OnClickYes();
        EngineHost.Run(0.5f);
        Assert.True(DialogInapp.Instance.gameObject.activeSelf);

        DecodeData.Set(GAMESTATE.GOLD, 5000);
        UIQuickPlay1vs1.Instance.Show(false);
        EngineHost.Run(0.5f);
        // With 5000 gold the popup is reopened, and one click must log exactly one PlayMode line,
        // meaning one match start.
        Assert.Single(Regex.Matches(Log(() => { Click("BtnGold1000"); EngineHost.Run(0.5f); }), "PlayMode"));
        // This is the room name expected for the quick 1vs1 gold 1000 search. This first 1vs1 also
        // sets PvP1Played to 1, which the four-player buttons need later.
        string room = "Quick_PvP1vs1_Gold_1000_2_0";
        Assert.Equal((room, PvPGameFlowHandler.ROOM_SCENE, 1), (PhotonNetwork.room.Name, SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("PvP1Played")));

        int other = OtherEnters(room, 2, "Bee");
        EngineHost.Run(0.3f);
        // Once the second member is in, this client sends it, as one event, the level data it
        // generated.
        Assert.Equal(TSingleton<PvPLevelGenerator>.Instance.ToJsonString(), LevelDataSentTo(room, other));
        Assert.DoesNotContain("Exception", Log(() => EngineHost.Run(3.5f)));
        // After the wait the match loading scene is active and the bet has been taken: 5000 − 1000
        // leaves 4000.
        Assert.Equal(("LoadingEndLessMulti", 4000), (SceneManager.GetActiveScene().name, DecodeData.Get(GAMESTATE.GOLD)));
        Assert.Equal("Waiting...", GameObject.Find("PvPPlayer1/TextName").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AQuickPlayRoomIsLeftByItsLeaveButtonOrWhenNobodyComesInTimeBetNotTaken(bool leave)
    {
        // Case false waits the full WAIT_OPPONENT_SECONDS, which shows a dialog and leaves the
        // room. Case true leaves by the button. In both cases the 3000 bet is not taken and gold
        // stays at 5000.
        EndlessScreen(5, 5000);
        UIQuickPlay1vs1.Instance.Show(false);
        EngineHost.Run(0.5f);
        Click("BtnGold3000");
        EngineHost.Run(0.5f);
        Assert.Equal(PvPGameFlowHandler.ROOM_SCENE, SceneManager.GetActiveScene().name);
        if (leave) Commands.Run("click BtnLeave");
        else
        {
            EngineHost.Run(PvPGameFlowHandler.WAIT_OPPONENT_SECONDS);
            Assert.Equal(("No other player came in time", false), (Shown(), PhotonNetwork.inRoom));
            DialogConfirm.Instance.OnClickOk();
        }
        EngineHost.Run(0.5f);
        Assert.Equal(("EndLessChose", 5000, false), (SceneManager.GetActiveScene().name, DecodeData.Get(GAMESTATE.GOLD), PhotonNetwork.inRoom));
    }

    [Fact]
    public void ARoomMadeWithACodeIsJoinedByThatCodeAndAnUnknownCodeFails()
    {
        EndlessScreen(5, 5000);
        // Joining with a code that matches no room shows a dialog and leaves the player out of any
        // room, still on the endless screen.
        PvPGameFlowHandler.Instance.JoinRoomWithCode(PvPGameConfig.CreateGameConfig(2, 1000, BetType.Gold, "1000123", PVPType.PvP1vs1, 3));
        EngineHost.Run(0.3f);
        Assert.Equal(("Could not join the room", false, "EndLessChose"), (Shown(), PhotonNetwork.inRoom, SceneManager.GetActiveScene().name));
        DialogConfirm.Instance.Hide();

        Click("BtnCreateRoom");
        EngineHost.Run(0.5f);
        Click("BtnGold1000");
        EngineHost.Run(0.5f);
        string code = PvPGameFlowHandler.Instance.Config.password;
        RoomManager room = UnityEngine.Object.FindObjectOfType<RoomManager>();
        // The room code divided by 1000, with integer division, equals the 1000 bet. The room is
        // named "Code_" plus the code, and the room UI shows the code.
        Assert.Equal((1000, "Code_" + code, code, true), (int.Parse(code) / 1000, PhotonNetwork.room.Name, room.roomCode.text, room.roomCodeUIGroup.activeSelf));

        var properties = new Hashtable();
        properties[PlayerDataKey] = JsonConvert.SerializeObject(new PvPPlayerData { id = "bee", name = "Bee", life = 3, countryCode = "us" });
        // The other player joins by room name alone. Once two are in, the match loads and 1000 is
        // taken from 5000.
        PhotonRoomServer.JoinResult other = PhotonRoomServer.JoinRoom("Code_" + code, properties);
        Assert.True(other.joined);
        EngineHost.Run(3.5f);
        Assert.Equal(("LoadingEndLessMulti", 4000), (SceneManager.GetActiveScene().name, DecodeData.Get(GAMESTATE.GOLD)));
    }

    [Fact]
    public void FourPlayerModesUnlockByLevelAndFirst1vs1AndLoadTheirScenesOnceFourAreIn()
    {
        EndlessScreen(5, 50000);
        Button oneVs3 = GameObject.Find("Btn1vs3").GetComponent<Button>();
        // At level 5 the 1vs3 button is locked. Level 8 together with PvP1Played unlocks both
        // four-player buttons, which is checked after reloading the screen.
        Assert.Equal((false, true), (oneVs3.interactable, oneVs3.transform.Find("Lock").gameObject.activeSelf));
        DecodeData.Set(GAMESTATE.LEVEL, 8);
        PlayerPrefs.SetInt("PvP1Played", 1);

        // Each tuple gives the button, the loading scene it must reach, and the seconds to run
        // before that scene is checked; a 0.2 s margin is added.
        foreach ((string button, string scene, int delay) in new[] { ("Btn1vs3", "Loading4PlayerGame", 3), ("Btn2vs2", "Loading4PlayerTeamGame", 5) })
        {
            SceneManager.LoadScene("EndLessChose");
            EngineHost.Run(0.3f);
            Assert.True(GameObject.Find(button).GetComponent<Button>().interactable);
            Click(button);
            EngineHost.Run(0.5f);
            Click("BtnGold20000");
            EngineHost.Run(0.5f);
            string room = PhotonNetwork.room.Name;
            Assert.Equal((4, PvPGameFlowHandler.ROOM_SCENE), (PhotonNetwork.room.MaxPlayers, SceneManager.GetActiveScene().name));
            // Three others fill the room of four. Dee's 900 points differ from the default 100, so
            // the computed win points depend on who is in the room.
            int[] others = { OtherEnters(room, 4, "Bee"), OtherEnters(room, 4, "Cid"), OtherEnters(room, 4, "Dee", 900) };
            EngineHost.Run(0.3f);
            // For 1vs3, the win points come from the CP range and the three opponents' points:
            // 100, 100 and 900.
            if (button == "Btn1vs3") Assert.Equal(new PVPPointCalculator().GetPVP4WinPoint(RoomManager.CalcCPRange(), new[] { 100, 100, 900 }), RoomManager.winPointEnd);
            EngineHost.Run(delay + 0.2f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            PvPGameFlowHandler.Instance.LeaveRoom();
            EngineHost.Run(0.1f);
        }
        // Each of the two matches took a 20000 bet, so 50000 − 2 × 20000 = 10000.
        Assert.Equal(10000, DecodeData.Get(GAMESTATE.GOLD));
    }

    [Fact]
    public void A4PlayerPopupShownTwiceStartsOneMatchPerClick()
    {
        // The player has level 8, no gold and 10 crystals. Each popup is shown twice before the
        // crystal bet is clicked, and the click must still start exactly one match.
        EndlessScreen(8, 0, 10);
        PlayerPrefs.SetInt("PvP1Played", 1);
        foreach (Action show in new Action[] { () => UIQuickPlay1vs3.Instance.Show(), () => UIQickPlay2vs2.Instance.Show() })
        {
            SceneManager.LoadScene("EndLessChose");
            EngineHost.Run(0.3f);
            show();
            show();
            Assert.Single(Regex.Matches(Log(() => { Click("BtnCrystal2"); EngineHost.Run(0.5f); }), "PlayMode"));
            PvPGameFlowHandler.Instance.LeaveRoom();
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AtTheEndTheWinnerGetsTheBetAndPointsTheLoserLosesPoints(bool win)
    {
        EndlessScreen(5, 5000);
        // The player has 500 points and the opponent 400. winPointEnd and losePointEnd are set
        // once the room fills and must not be 0.
        DecodeData.Set(GAMESTATE.PVP_POINT, 500);
        UIQuickPlay1vs1.Instance.Show(false);
        EngineHost.Run(0.5f);
        Click("BtnGold1000");
        EngineHost.Run(0.5f);
        string room = PhotonNetwork.room.Name;
        int other = OtherEnters(room, 2, "Bee", 400);
        EngineHost.Run(4f);
        Assert.Equal("LoadingEndLessMulti", SceneManager.GetActiveScene().name);
        int points = win ? RoomManager.winPointEnd : -RoomManager.losePointEnd;
        Assert.NotEqual(0, points);

        // Bee reports wave 7, 35 s, ship 2 and one life. Bee is marked defeated in the winning
        // case, while in the losing case this client fires Death itself.
        var bee = new PvPPlayerData { id = "Bee", name = "Bee", life = 1, wave = 7, waveTime = 35, ownedShip = 2, shipSkill = 1, countryCode = "us", isDefeat = win };
        var properties = new Hashtable();
        properties[PlayerDataKey] = JsonConvert.SerializeObject(bee);
        PhotonRoomServer.SetPlayerProperties(room, other, properties);
        if (!win) PvPGameFlowHandler.Instance.FireGameEvent(PvPSyncDataCode.Death);
        EngineHost.Run(3f);

        UIGameplay ui = UIGameplay.instance;
        MultiDialogWinLose dialog = (win ? ui.dialogWin : ui.dialogLose).GetComponent<MultiDialogWinLose>();
        Assert.True(dialog.gameObject.activeSelf);
        // Points move by the win or loss amount; for example, a win of 20 would show +20 and a
        // total of 520. The award reads 2,000, and gold goes from 4000 to 6000 on a win and stays
        // at 4000 on a loss.
        Assert.Equal((500 + points, (win ? "+" : "-") + Math.Abs(points), (500 + points).ToString(), "2,000"),
            (DecodeData.Get(GAMESTATE.PVP_POINT), dialog.bonusPoint.text, dialog.totalPoint.text, dialog.award.text));
        Assert.Equal(win ? 6000 : 4000, DecodeData.Get(GAMESTATE.GOLD));

        PVPPlayerInGame row = UnityEngine.Object.FindObjectsOfType<PVPPlayerInGame>().First();
        // Filling a row with Bee's data pads wave and time to two digits, shows ship 2 as
        // listSprite[5], and hides the second life icon because one life is left.
        row.SetData(bee, true);
        Assert.Equal(("W: 07", "T: 35", row.imgChange.listSprite[5], false), (row.wave.text, row.waveTime.text, row.shipIcon.sprite, row.lifes[1].activeSelf));
        // A defeated player's row shows "Defeated" in place of the name.
        Assert.Equal(win ? "Defeated" : "Bee", row.nickname.text);

        // The win's replay goes back to the same room, the lose dialog's refind to another one.
        Click(win ? "BtnReplayPVPWin" : "BtnRefindLose");
        EngineHost.Run(1f);
        // Comparing room equality with win checks both buttons at once: replay returns to the same
        // room, while refind enters a different one.
        Assert.Equal((PvPGameFlowHandler.ROOM_SCENE, true, win), (SceneManager.GetActiveScene().name, PhotonNetwork.inRoom, PhotonNetwork.room.Name == room));
    }

    [Fact]
    public void InA2vs2RoomJoinedThirdThePointsAreForThePairAsTheyJoined()
    {
        EndlessScreen(8, 50000);
        PlayerPrefs.SetInt("PvP1Played", 1);
        // This is the name of the quick 2vs2 gold 20000 room, built from PVPType.PvP2vs2 × 100 +
        // 2. Bee and Cid create it first, so the player joins third.
        string room = "Quick_PvP2vs2_Gold_20000_" + ((int)PVPType.PvP2vs2 * 100 + 2) + "_0";
        OtherEnters(room, 4, "Bee");
        OtherEnters(room, 4, "Cid");
        UIQickPlay2vs2.Instance.Show();
        EngineHost.Run(0.5f);
        Click("BtnGold20000");
        EngineHost.Run(0.5f);
        Assert.Equal((room, 3), (PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount));
        OtherEnters(room, 4, "Dee", 900);
        EngineHost.Run(0.3f);
        // The player and Dee, third and fourth in, form one side with points 0 and 900. They face
        // Cid and Bee with 100 each.
        Assert.Equal(new PVPPointCalculator().GetPVP2Vs2WinPoint(RoomManager.CalcCPRange(), new[] { 0, 900 }, new[] { "Cid", "Bee" }, new[] { 100, 100 }), RoomManager.winPointEnd);
    }

    [Fact]
    public void InA2vs2MatchThePlayerWhoLeftKeepsTheSidesAsTheyJoined()
    {
        EndlessScreen(8, 50000);
        PlayerPrefs.SetInt("PvP1Played", 1);
        UIQickPlay2vs2.Instance.Show();
        EngineHost.Run(0.5f);
        Click("BtnGold20000");
        EngineHost.Run(0.5f);
        string room = PhotonNetwork.room.Name;
        int[] others = { OtherEnters(room, 4, "Bee"), OtherEnters(room, 4, "Cid"), OtherEnters(room, 4, "Dee") };
        EngineHost.Run(5.5f);
        Assert.Equal("Loading4PlayerTeamGame", SceneManager.GetActiveScene().name);

        // Bee, the player's partner, leaves; Dee is defeated while Cid still plays, then Cid is.
        PhotonRoomServer.LeaveRoom(room, others[0]);
        foreach ((int actor, string name) in new[] { (others[2], "Dee"), (others[1], "Cid") })
        {
            // After Dee alone is defeated, the match must not be won yet.
            Assert.NotEqual(GameManager.State.Win4Pvp, GameManager.state);
            var properties = new Hashtable();
            properties[PlayerDataKey] = JsonConvert.SerializeObject(new PvPPlayerData { id = name, name = name, countryCode = "us", isDefeat = true });
            PhotonRoomServer.SetPlayerProperties(room, actor, properties);
            EngineHost.Run(0.5f);
        }
        Assert.Equal(GameManager.State.Win4Pvp, GameManager.state);
    }

    [Fact]
    public void InTheRandomShipHourTwoCopiesMeetEachFliesTheShipTheMatchGaveAndTheWinnerIsPaid()
    {
        // The random ship hour starts now on the server, so the quick 1vs1 becomes PVP1vs1Random.
        StartServer().PvPRandom.Start = DateTime.UtcNow;
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        PlayerPrefs.SetString("NameUser", "Ace");
        var bee = new GameCopy();
        // The second copy gets the same level and gold prefs but the name Bee, then runs the same
        // command lines.
        foreach (string key in new[] { GAMESTATE.LEVEL, GAMESTATE.GOLD }) bee.SetPref(key, PlayerPrefs.GetString(key));
        bee.SetPref("NameUser", "Bee");
        string[] lines = { "scene Home", "wait 0.5", "click BtnMultiplayer", "wait 0.5", "click Btn1vs1", "wait 0.5", "click BtnGold1000", "wait 0.5" };
        foreach (string line in lines) Commands.Run(line);
        bee.Run(lines);
        // Both copies advance in interleaved 0.1 s steps for 6 s, so each can handle the other's
        // room messages.
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Run(0.1f);
            bee.Run("wait 0.1");
        }
        Assert.Equal((PVPType.PVP1vs1Random, "LoadingEndLessMulti"), (PvPGameFlowHandler.Instance.Config.pvpType, EngineHost.ActiveScene));
        Assert.Equal("LoadingEndLessMulti", (string)bee.Static("UnityEngine.EngineHost", "ActiveScene"));
        int ship = ItemManager.pvpRandomShip;
        // Both copies fly ItemManager.pvpRandomShip, and no RandomShip object remains once play
        // has started.
        Assert.Equal((true, ship, ship, false), (Player.Instance.gameObject.activeSelf, Player.Instance.currentPlayerType, PlayerController.Instance.typeBull, GameObject.Find("RandomShip") != null));
        Assert.Equal(ship, (int)bee.Static("Player", "Instance").currentPlayerType);

        bee.Run("PvPGameFlowHandler.FireGameEvent Death");
        EngineHost.Run(3f);
        Assert.True(UIGameplay.instance.dialogWin.activeSelf);
        // Bee's Death event wins the match for this copy: 4000 after the bet plus 2000 gives 6000.
        Assert.Equal(6000, DecodeData.Get(GAMESTATE.GOLD));
        bee.Dispose();
    }

    [Fact]
    public void TheArenaRankingListsTheTopPlayersAndTheRewardOfTheRun()
    {
        GameServer.Server server = StartServer();
        // Wins of 3, 9 and 5 must list as b, c, a, ranked 1 to 3 by wins, descending.
        foreach ((string id, int win) in new[] { ("a", 3), ("b", 9), ("c", 5) })
            server.PvPArena.Store(new System.Text.Json.Nodes.JsonObject { ["id"] = id, ["nickname"] = "N" + id, ["countryCode"] = "us", ["win"] = win });
        // ArenaTotalWin 3 selects the run reward, which is shown as X2000 gold.
        PlayerPrefs.SetInt("ArenaTotalWin", 3);
        SceneManager.LoadScene("PvPRanking");
        EngineHost.Run(0.5f);

        ArenaTopPlayerItem[] rows = UnityEngine.Object.FindObjectsOfType<ArenaTopPlayerItem>();
        Assert.Equal(new[] { ("Nb", "1"), ("Nc", "2"), ("Na", "3") }, rows.Take(3).Select(r => (r.nickName.text, r.rank.text)));
        Assert.Equal(3, rows.Count(r => r.gameObject.activeSelf));

        ArenaRewardManager manager = UnityEngine.Object.FindObjectOfType<ArenaRewardManager>();
        Assert.Equal(("X2000", true), (manager.goldReward.text, manager.goldReward.transform.parent.gameObject.activeSelf));
        ArenaReward reward = new PVPArenaControler().GetCurrentReward();
        ArenaRewardItem item = UnityEngine.Object.FindObjectOfType<ArenaRewardItem>();
        // Filling an item for win 3 with the current reward shows "Win 3" and 2,000, with the
        // claim button enabled.
        item.SetData(3, 3, reward.quality, reward.bonusType, true);
        Assert.Equal(("Win 3", "2,000", true), (item.index.text, item.reward.text, item.claimButton.interactable));
    }

    void IDisposable.Dispose()
    {
        PhotonNetwork.Disconnect();
        // Runs one frame after disconnecting, before the handler is destroyed.
        EngineHost.Frame();
        PvPGameFlowHandler handler = UnityEngine.Object.FindObjectOfType<PvPGameFlowHandler>();
        if (handler != null) UnityEngine.Object.DestroyImmediate(handler.gameObject);
        // These statics persist across tests: combat power, the replay flag, the random ship, and
        // both room point values.
        ItemManager.combatPower = 0;
        ItemManager.isReplayPvP = false;
        ItemManager.CheckResetPVPRandomShip();
        RoomManager.winPointEnd = RoomManager.losePointEnd = 0;
    }
}
