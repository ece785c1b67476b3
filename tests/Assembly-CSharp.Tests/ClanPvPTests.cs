using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Clan;
using ExitGames.Client.Photon.Chat;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// Clan PvP from the clan PvP screen: the challenges and matches against the game server stand-in, and the clan PvP
// room over Photon, where the other player is a second copy of the game reached through the room server.
public class ClanPvPTests : SceneTest, IDisposable
{
    /// <summary>
    /// Set by StartClanPvP; Clan and Post read its Url and Clans, so StartClanPvP must run before
    /// either is used.
    /// </summary>
    GameServer.Server server;

    /// <summary>
    /// The server is started before the scene loads, and 0.3 seconds of engine time run so the
    /// scene has had frames to start up before Req looks for its components.
    /// </summary>
    void StartClanPvP(string userId = "u1", string name = "Ace")
    {
        server = StartServer();
        As(userId, name);
        SceneManager.LoadScene("ClanPvP");
        EngineHost.Run(0.3f);
    }

    /// <summary>
    /// Returns a loaded component of type T, or null if the scene has none, in which case the
    /// caller's next member access throws.
    /// </summary>
    static T Req<T>() where T : MonoBehaviour => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// The request gets a success callback and an error callback that store what comes back, then
    /// 0.1 seconds run so the answer can arrive; any error fails the test, and if neither callback
    /// ran in that time the result is null.
    /// </summary>
    static List<T> Fetch<T>(Action<Action<List<T>>, Action<string>> request)
    {
        List<T> records = null;
        string error = null;
        request(r => records = r, e => error = e);
        EngineHost.Run(0.1f);
        Assert.Null(error);
        return records;
    }

    /// <summary>
    /// Challenges sent and received, read through the scene's own request components rather than
    /// over HTTP.
    /// </summary>
    static List<ClanPvPReq> Sent() => Fetch<ClanPvPReq>(Req<FetchSentClanPvP>().Request);
    static List<ClanPvPReq> Received() => Fetch<ClanPvPReq>(Req<FetchReceivedClanPvP>().Request);

    // The clan's leader makes it on the server, as the clan screen does.
    int Clan(string userId, string name)
    {
        // The player name in the body is the user id itself; the new clan's id is then looked up
        // on the server rather than read from the answer.
        Post("/clan/CreateClan", "{\"userId\":\"" + userId + "\",\"name\":\"" + userId + "\",\"clan\":{\"name\":\"" + name + "\"}}");
        return server.Clans.ClanIdOf(userId);
    }

    System.Text.Json.Nodes.JsonNode Post(string path, string body)
    {
        // The call and the body read both block, so the answer is there before the test goes on;
        // any status other than 0 fails the test, so Post only fits steps that must succeed.
        using (var http = new HttpClient())
        {
            string answer = http.PostAsync(server.Url + path, new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            var json = System.Text.Json.Nodes.JsonNode.Parse(answer);
            Assert.Equal(0, (int)json["status"]);
            return json;
        }
    }

    // Stars (led by u1) and Moons (led by u2) start a match: u1 challenges, u2 accepts; each reads their clan.
    (int stars, int moons) Match()
    {
        int stars = Clan("u1", "Stars");
        int moons = Clan("u2", "Moons");
        As("u1", "Ace");
        // The send result is not checked here; if no challenge reached Moons, Received()[0] throws
        // and the match setup fails there.
        Send((ok, err) => Req<SendClanPvP>().Request(moons, ok, err));
        As("u2", "Bee");
        Assert.Equal((true, null), Send((ok, err) => Req<ApproveClanPvP>().Request(true, Received()[0].reqId, ok, err)));
        As("u1", "Ace");
        // Reading clan info as u1 last fills GAMESTATE.clanPvPMatch for the challenger, so callers
        // continue as u1 with the match id in place.
        Send((ok, err) => DungRequestBehaviour.mReadClanInfor.Request(ok, err));
        return (stars, moons);
    }

    [Fact]
    public void ChallengesAreSentListedOnBothSidesWithdrawnAndAnswered()
    {
        StartClanPvP();
        Clan("u1", "Stars");
        int moons = Clan("u2", "Moons");

        Assert.Equal((true, null), Send((ok, err) => Req<SendClanPvP>().Request(moons, ok, err)));
        // The sent list names both clans, the challenger first.
        Assert.Equal(new[] { ("Stars", "Moons") }, Sent().Select(r => (r.clanName, r.opClanName)));
        As("u2", "Bee");
        ClanPvPReq received = Assert.Single(Received());
        Assert.Equal(("Stars", "Moons"), (received.clanName, received.opClanName));

        As("u1", "Ace");
        // Cancelling uses the id u2 saw, so one request id is shared by both sides' lists;
        // afterwards neither list has it.
        Assert.Equal((true, null), Send((ok, err) => Req<CancelSentClanPvP>().Request(received.reqId, ok, err)));
        Assert.Empty(Sent());
        As("u2", "Bee");
        Assert.Empty(Received());

        As("u1", "Ace");
        Send((ok, err) => Req<SendClanPvP>().Request(moons, ok, err));
        As("u2", "Bee");
        // A refusal succeeds but starts no match: reading clan info afterwards leaves matchId
        // empty.
        Assert.Equal((true, null), Send((ok, err) => Req<ApproveClanPvP>().Request(false, Received()[0].reqId, ok, err)));
        Assert.Empty(Received());
        Send((ok, err) => DungRequestBehaviour.mReadClanInfor.Request(ok, err));
        Assert.Equal("", GAMESTATE.clanPvPMatch.matchId);

        As("u1", "Ace");
        Send((ok, err) => Req<SendClanPvP>().Request(moons, ok, err));
        As("u2", "Bee");
        Assert.Equal((true, null), Send((ok, err) => Req<ApproveClanPvP>().Request(true, Received()[0].reqId, ok, err)));
        Send((ok, err) => DungRequestBehaviour.mReadClanInfor.Request(ok, err));
        // After an acceptance each leader reads back the same match id.
        string match = GAMESTATE.clanPvPMatch.matchId;
        Assert.NotEmpty(match);
        As("u1", "Ace");
        Send((ok, err) => DungRequestBehaviour.mReadClanInfor.Request(ok, err));
        Assert.Equal(match, GAMESTATE.clanPvPMatch.matchId);
    }

    [Fact]
    public void OnlyTheLeaderSendsOrAnswersAChallenge()
    {
        StartClanPvP();
        int stars = Clan("u1", "Stars");
        int moons = Clan("u2", "Moons");
        Assert.Contains("SendClanPvP.Request result: true", Line("SendClanPvP.Request " + moons));
        // u3 joins Moons through its leader u2, making u3 a member who is not the leader.
        string join = Post("/clan/SendJoinClan", "{\"userId\":\"u3\",\"name\":\"Cid\",\"clanId\":" + moons + "}")["reqId"].ToString();
        Post("/clan/ApproveJoinClan", "{\"userId\":\"u2\",\"reqId\":\"" + join + "\",\"accept\":true}");

        As("u3", "Cid");
        // As a plain member, u3 can neither challenge nor answer, and the challenge u1 sent stays
        // as the one entry in the received list.
        Assert.Contains("SendClanPvP.Request resultString: \"Only the clan leader can do this\"", Line("SendClanPvP.Request " + stars));
        Assert.Equal((false, "Only the clan leader can do this"), Send((ok, err) => Req<ApproveClanPvP>().Request(true, Received()[0].reqId, ok, err)));
        Assert.Single(Received());
    }

    [Fact]
    public void AMatchGivesTurnsTakesOneEachGameAndKeepsItsResults()
    {
        StartClanPvP();
        (int stars, int moons) = Match();
        string match = GAMESTATE.clanPvPMatch.matchId;

        Assert.Equal((true, null), Send((ok, err) => Req<ReadClanPvPInfor>().Request(match, ok, err)));
        // A fresh match starts with TurnsPerMatch turns; BeginClanPvP takes one, which shows only
        // after the next read.
        Assert.Equal(GameServer.ClanPvP.TurnsPerMatch, GAMESTATE.turnPlayClanPvP);
        Req<BeginClanPvP>().Request(match);
        EngineHost.Run(0.1f);
        Send((ok, err) => Req<ReadClanPvPInfor>().Request(match, ok, err));
        Assert.Equal(GameServer.ClanPvP.TurnsPerMatch - 1, GAMESTATE.turnPlayClanPvP);

        // Each side stores its own result with itself as clanId and userId; both claim a win and
        // the server keeps both records.
        Req<StoreClanPvPHistory>().Request(new ClanPvPHistory { matchId = match, clanId = stars, userId = "u1", name = "Ace", opClanId = moons, opUserId = "u2", opName = "Bee", isWin = true });
        EngineHost.Run(0.1f);
        Req<StoreClanPvPHistory>().Request(new ClanPvPHistory { matchId = match, clanId = moons, userId = "u2", name = "Bee", opClanId = stars, opUserId = "u1", opName = "Ace", isWin = true });
        EngineHost.Run(0.1f);
        List<ClanPvPHistory> history = Fetch<ClanPvPHistory>(Req<ReadClanPvPHistory>().Request);
        // The read returns the later-stored record first: Bee's, then Ace's.
        Assert.Equal(new[] { ("Bee", "Ace", true), ("Ace", "Bee", true) }, history.Select(h => (h.name, h.opName, h.isWin)));
    }

    // ---- the clan PvP room ----

    const string PlayerDataKey = "pvpPlayerData";

    // The other copy of the game enters the room: its actor number, and the players it found there.
    static PhotonRoomServer.JoinResult OpponentEnters(string room, bool create)
    {
        var properties = new Hashtable();
        // The opponent's data goes into its actor properties as JSON under the same key the game's
        // own player data is found under, so the game sees a player named Bee with 3 lives.
        properties[PlayerDataKey] = JsonConvert.SerializeObject(new PvPPlayerData { id = "op", name = "Bee", life = 3 });
        // With create set, JoinOrCreateRoom opens a two-player room so the opponent can be first
        // in; otherwise JoinRoom needs the room to exist already.
        PhotonRoomServer.JoinResult joined = create ? PhotonRoomServer.JoinOrCreateRoom(room, 2, properties) : PhotonRoomServer.JoinRoom(room, properties);
        Assert.True(joined.joined);
        return joined;
    }

    /// <summary>
    /// The one event this actor has received in the room, as a string; Single fails the test unless
    /// there is exactly one.
    /// </summary>
    static string LevelDataSentTo(string room, int actorNr) =>
        PhotonRoomServer.Receive(room, actorNr).Where(m => m.kind == PhotonRoomServer.MessageKind.Event).Select(m => (string)m.content).Single();

    [Fact]
    public void CreatingTheClanRoomMeetsTheOpponentSyncsTheLevelAndLoadsTheGame()
    {
        StartClanPvP();
        PlayerPrefs.SetString("NameUser", "Ace");
        DecodeData.Set(GAMESTATE.GOLD, 25000);
        // Gold 25000 and three turns left are the state before creating; the gold bet is taken
        // when the game scene loads.
        GAMESTATE.turnPlayClanPvP = 3;

        // Code 4321 becomes room Code_4321, and the creator is alone in it until the opponent
        // comes.
        Req<ClanRoomManager>().OnClickCreate("4321");
        EngineHost.Run(0.3f);
        PvPGameConfig config = PvPGameFlowHandler.Instance.Config;
        Assert.Equal((2, 10000, BetType.Gold, PVPType.PvP1vs1Clan, 1111111), (config.maxPlayer, config.bet, config.betType, config.pvpType, config.roomFilters.Single()));
        Assert.Equal(("Code_4321", 1, "ClanPvP"), (PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount, SceneManager.GetActiveScene().name));

        PhotonRoomServer.JoinResult joined = OpponentEnters("Code_4321", false);
        int opponent = joined.actorNr;
        // Actor 1 is the creator, so its entry in the players the opponent found holds the game's
        // own data: the NameUser name, 3 lives and the PvPUserId pref as id.
        PvPPlayerData me = JsonConvert.DeserializeObject<PvPPlayerData>((string)joined.players[1][PlayerDataKey]);
        Assert.Equal(("Ace", 3, PlayerPrefs.GetString("PvPUserId")), (me.name, me.life, me.id));
        EngineHost.Run(0.3f);
        // Once the opponent is in, the creator sends it the generated level as its only event.
        Assert.Equal(TSingleton<PvPLevelGenerator>.Instance.ToJsonString(), LevelDataSentTo("Code_4321", opponent));

        EngineHost.Run(3.2f);
        // After 3.2 more seconds the game has moved to the loading scene and taken the 10000 bet:
        // 25000 - 10000 = 15000.
        Assert.Equal(("LoadingClanEndLessMulti", 15000), (SceneManager.GetActiveScene().name, DecodeData.Get(GAMESTATE.GOLD)));
        PhotonRoomServer.LeaveRoom("Code_4321", opponent);
    }

    [Fact]
    public void JoiningTheClanRoomTellsTheOpponentAndPlaysForCrystal()
    {
        StartClanPvP();
        // 10 crystal and two turns; the joiner plays for crystal, and the 2 crystal bet leaves 8
        // at the end.
        DecodeData.Set(GAMESTATE.CRYSTAl, 10);
        GAMESTATE.turnPlayClanPvP = 2;
        ChatClient opponentChat = ConnectChats();
        // Here the opponent opens Code_5555 first, so the game joins as the second player and is
        // not the master client.
        int opponent = OpponentEnters("Code_5555", true).actorNr;

        // Without the match server, the opponent is not told the room was joined.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        Req<ClanRoomManager>().OnClickJoin("5555");
        EngineHost.Run(0.3f);
        opponentChat.Service();
        // The failed join leaves the game out of any room and puts nothing in the opponent's chat.
        Assert.Equal((false, 0), (PhotonNetwork.inRoom, opponentListener.messages.Count));
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        Req<ClanRoomManager>().OnClickJoin("5555");
        EngineHost.Run(0.3f);
        Assert.Equal(("Code_5555", 2, false), (PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount, PhotonNetwork.isMasterClient));
        Assert.Equal((2, BetType.Crystal), (PvPGameFlowHandler.Instance.Config.bet, PvPGameFlowHandler.Instance.Config.betType));
        opponentChat.Service();
        // The opponent's chat gets one private message: a JointPWM command whose content carries
        // the bet, its kind and the room code as a number.
        MessageData accepted = MessageData.Parse((string)opponentListener.messages.Single());
        PWMData challenge = JsonConvert.DeserializeObject<PWMData>(accepted.content);
        Assert.Equal((MessageCmd.JointPWM, 2, BetType.Crystal, 5555), (accepted.cmd, challenge.bet, challenge.betType, challenge.roomCode));

        // The opponent's level is built from Range_2 and raised as event 1 to all; the game's own
        // generator is then refilled from Range_5, so matching the Range_2 JSON afterwards shows
        // the received level replaced it.
        TSingleton<PvPLevelGenerator>.Instance.CreateLevelData(CPRange.Range_2);
        string level = TSingleton<PvPLevelGenerator>.Instance.ToJsonString();
        PhotonRoomServer.RaiseEvent("Code_5555", opponent, 1, level, ReceiverGroup.All);
        TSingleton<PvPLevelGenerator>.Instance.CreateLevelData(CPRange.Range_5);
        EngineHost.Run(3.5f);
        Assert.Equal(level, TSingleton<PvPLevelGenerator>.Instance.ToJsonString());
        // Loading takes the 2 crystal bet: 10 - 2 = 8.
        Assert.Equal(("LoadingClanEndLessMulti", 8), (SceneManager.GetActiveScene().name, DecodeData.Get(GAMESTATE.CRYSTAl)));
        PhotonRoomServer.LeaveRoom("Code_5555", opponent);
    }

    [Fact]
    public void JoiningByCodeWithNoConversationOpenThrowsNothing()
    {
        StartClanPvP();
        int opponent = OpponentEnters("Code_6666", true).actorNr;
        // ConnectChats is never called here, so the private conversation has no channel; the join
        // must still succeed and write no exception to the log.
        Assert.DoesNotContain("Exception", Log(() => { Commands.Run("ClanRoomManager.OnClickJoin 6666"); EngineHost.Run(0.3f); }));
        Assert.Equal(("Code_6666", 2), (PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount));
        PhotonRoomServer.LeaveRoom("Code_6666", opponent);
    }

    [Fact]
    public void AWaitThatRunsOutOrAFailedJoinLeavesTheRoomAndSaysSo()
    {
        StartClanPvP();
        ConnectChats();
        Req<ClanRoomManager>().OnClickCreate("7777");
        EngineHost.Run(0.3f);
        // The waiting panel is shown by hand so the test can see the timeout hide it.
        Req<ClanPvPChat>().privateMessage.WaitingJoinRoom.SetActive(true);
        // Running exactly WAIT_OPPONENT_SECONDS with no opponent is enough for the wait to run
        // out.
        EngineHost.Run(PvPGameFlowHandler.WAIT_OPPONENT_SECONDS);
        Assert.Equal((false, true, "No other player came in time"), (PhotonNetwork.inRoom, DialogConfirm.Instance.gameObject.activeSelf, DialogConfirm.Instance.textContent.text));
        Assert.False(Req<ClanPvPChat>().privateMessage.WaitingJoinRoom.activeSelf);

        // The first dialog is hidden so the check below sees the one the join raises.
        DialogConfirm.Instance.Hide();
        // Room 7777 was left by its only player, so joining it by code fails, shows the error
        // dialog and keeps the player on the ClanPvP scene.
        Req<ClanRoomManager>().OnClickJoin("7777");
        EngineHost.Run(0.3f);
        Assert.Equal((false, true, "Could not join the room"), (PhotonNetwork.inRoom, DialogConfirm.Instance.gameObject.activeSelf, DialogConfirm.Instance.textContent.text));
        Assert.Equal("ClanPvP", SceneManager.GetActiveScene().name);
    }

    // ---- the chat the clan PvP room is agreed in ----

    class Listener : IChatClientListener
    {
        /// <summary>
        /// Only private messages are kept, in arrival order; every other callback does nothing.
        /// </summary>
        public readonly List<object> messages = new List<object>();
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
        public void OnPrivateMessage(string sender, object message, string channelName) => messages.Add(message);
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }

    /// <summary>
    /// Both are set by ConnectChats and stay null in tests that never open the chats, which Dispose
    /// allows for.
    /// </summary>
    Listener opponentListener;
    ChatClient opponentChat;

    // The player's chat, and the opponent's (another copy of the game), in a private conversation.
    ChatClient ConnectChats()
    {
        PlayerPrefs.SetString("NameUser", "Ace");
        ChatHandler.Instance.Connect("Ace", "u1", new[] { "World" });
        var opponent = new ChannelData("OPPONENTXX", "Bee");
        opponentListener = new Listener();
        opponentChat = new ChatClient(opponentListener);
        // The opponent authenticates with the id and name from its ChannelData, so private
        // messages the game sends on that channel reach this client.
        opponentChat.Connect("", "1.0", new AuthenticationValues(opponent.ToChannelInfo()));
        EngineHost.Run(0.1f);
        Assert.True(ChatHandler.Instance.IsConnected);
        // Pointing the clan PvP chat's conversation at the opponent is what gives a join somewhere
        // to send its room message.
        Req<ClanPvPChat>().privateMessage.channel = opponent;
        // Messages reach opponentListener only when the caller calls Service on the returned
        // client.
        return opponentChat;
    }

    void IDisposable.Dispose()
    {
        // The chats and Photon are disconnected first, and one frame runs so the disconnects are
        // processed before the rest is torn down.
        opponentChat?.Disconnect();
        if (ChatHandler.Instance.chatClient != null) ChatHandler.Instance.chatClient.Disconnect();
        PhotonNetwork.Disconnect();
        EngineHost.Frame();
        PvPGameFlowHandler handler = UnityEngine.Object.FindObjectOfType<PvPGameFlowHandler>();
        // The flow handler is destroyed outright so the next test does not find this test's
        // handler and config.
        if (handler != null) UnityEngine.Object.DestroyImmediate(handler.gameObject);
        As(string.Empty, string.Empty);
        // These GAMESTATE fields are static and outlive the test, so each is reset to an empty
        // value.
        GAMESTATE.clanInfo = new ClanInfo();
        GAMESTATE.memberInfo = new MemberInfo();
        GAMESTATE.clanPvPMatch = new ClanPvPMatch();
        GAMESTATE.turnPlayClanPvP = 0;
        // The explicit interface method cannot be called by simple name, so this resolves to the
        // inherited Dispose, which runs after all the resets above.
        Dispose();
    }
}
