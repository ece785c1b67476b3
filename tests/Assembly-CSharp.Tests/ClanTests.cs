using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Clan;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The clan requests against the game server stand-in, from Home as the game starts.
public class ClanTests : SceneTest, IDisposable
{
    /// <summary>
    /// Set by StartHome or directly by a test; Post, Join and the membership checks all need it.
    /// </summary>
    GameServer.Server server;

    /// <summary>
    /// 0.3 seconds run after loading Home so the scene has started before any request goes out.
    /// </summary>
    void StartHome(string userId = "u1", string name = "Ace")
    {
        server = StartServer();
        As(userId, name);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.3f);
    }

    /// <summary>
    /// Every clan made here has avatar 3; avatarVip and level default to 0, which the cost and
    /// search tests rely on.
    /// </summary>
    static (bool ok, string error) Create(string name, int avatarVip = 0, int level = 0) =>
        Send((ok, err) => DungRequestBehaviour.mCreatClan.Request(new ClanInfo { name = name, avatar = 3, avatarVip = avatarVip, level = level }, ok, err));

    /// <summary>
    /// Fails the test if the read is refused; what the read fills in is checked by the caller.
    /// </summary>
    static void Read() => Assert.True(Send((ok, err) => DungRequestBehaviour.mReadClanInfor.Request(ok, err)).ok);

    // A player asks to join a clan and its leader takes them in, as the game's clan screens do through the server.
    void Join(string userId, string leaderId)
    {
        // The clan is found from its leader, and the joining player's name in the request is its
        // user id.
        int clanId = server.Clans.ClanIdOf(leaderId);
        string reqId = Post("/clan/SendJoinClan", "{\"userId\":\"" + userId + "\",\"name\":\"" + userId + "\",\"clanId\":" + clanId + "}")["reqId"].ToString();
        // The leader accepts the request id the send returned, so the player is a member once this
        // returns.
        Post("/clan/ApproveJoinClan", "{\"userId\":\"" + leaderId + "\",\"reqId\":\"" + reqId + "\",\"accept\":true}");
    }

    System.Text.Json.Nodes.JsonNode Post(string path, string body)
    {
        using (var http = new HttpClient())
        {
            // Blocking on the call and the read keeps the steps in order; any status other than 0
            // fails the test.
            string answer = http.PostAsync(server.Url + path, new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            var json = System.Text.Json.Nodes.JsonNode.Parse(answer);
            Assert.Equal(0, (int)json["status"]);
            return json;
        }
    }

    [Fact]
    public void CreatingAClanChargesTheCreatorAndAdvancesTheClanQuest()
    {
        StartHome();
        DecodeData.Set(GAMESTATE.GOLD, 250000);
        DecodeData.Set(GAMESTATE.CRYSTAl, 50);
        // With social_Quest set to 38, creating a clan is expected to raise social_Value by one.
        DailyQuestManager.social_Quest = 38;
        int quest = DailyQuestManager.social_Value;

        Assert.Equal((true, null), Create("Stars", avatarVip: 1));
        // A VIP clan costs 100000 gold and 20 crystal: 250000 -> 150000 and 50 -> 30.
        Assert.Equal((150000, 30, quest + 1), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl), DailyQuestManager.social_Value));
        Assert.Equal(new[] { "u1" }, server.Clans.MembersOf(server.Clans.ClanIdOf("u1")));

        // A second creation by the same player is refused and charges nothing.
        Assert.Equal((false, "You are already in a clan"), Create("Moons"));
        Assert.Equal((150000, 30), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl)));
    }

    [Fact]
    public void FromTheClanScreenAClanIsMadeReadFoundByAnotherAndItsLeaderCannotLeaveIt()
    {
        server = StartServer();
        PlayerPrefs.SetString("currentID", "u1");
        PlayerPrefs.SetString("NameUser", "Ace");
        DecodeData.Set(GAMESTATE.LEVEL, HomeController.timeCheckPack);
        DecodeData.Set(GAMESTATE.GOLD, 150000);
        DecodeData.Set(GAMESTATE.CRYSTAl, 20);
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.3f);
        // The clan button on Home opens the Clan scene.
        Commands.Run("click BtnClan");
        EngineHost.Run(1f);
        Assert.Equal("Clan", EngineHost.ActiveScene);

        Assert.Contains("CreatClan.Request result: true", Line("CreatClan.Request {\"name\": \"Star Fleet\", \"avatar\": 3}"));
        // A clan without avatarVip costs 100000 gold and 10 crystal: 150000 -> 50000 and 20 -> 10.
        Assert.Equal((50000, 10), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl)));
        Line("ReadClanInfor.Request");
        Assert.Equal(("Star Fleet", "u1"), (GAMESTATE.clanInfo.name, GAMESTATE.idLeader));

        As("u2", "Bee");
        // u2, who is in no clan, finds Star Fleet in a random search.
        Assert.Contains("\"name\":\"Star Fleet\"", Line("FetchRandomClan.Request 0 0"));
        As("u1", "Ace");
        // The leader's leave is refused, and the clan still has only u1.
        Assert.Contains("LeaveClan.Request result: false", Line("LeaveClan.Request"));
        Assert.Equal(new[] { "u1" }, server.Clans.MembersOf(server.Clans.ClanIdOf("u1")));
    }

    [Fact]
    public void EachVipClanCostsTwentyCrystal()
    {
        StartHome();
        DecodeData.Set(GAMESTATE.GOLD, 250000);
        DecodeData.Set(GAMESTATE.CRYSTAl, 50);
        Create("Stars", avatarVip: 1);
        Send((ok, err) => DungRequestBehaviour.mDeleteClan.Request(ok, err));
        Assert.Equal((true, null), Create("Stars", avatarVip: 1));
        // Two VIP creations with a delete between cost 200000 gold and 40 crystal in all: 250000
        // -> 50000 and 50 -> 10, so deleting gives nothing back.
        Assert.Equal((50000, 10), (DecodeData.Get(GAMESTATE.GOLD), DecodeData.Get(GAMESTATE.CRYSTAl)));
    }

    [Fact]
    public void ReadingMyClanFillsTheClanStateAndPrefs()
    {
        StartHome();
        Create("Stars");
        Read();
        Assert.Equal(("Stars", 3, 1, "u1", "Ace"), (GAMESTATE.clanInfo.name, GAMESTATE.clanInfo.avatar, GAMESTATE.clanInfo.member, GAMESTATE.memberInfo.userId, GAMESTATE.memberInfo.name));
        // The one member is the leader, ranked 1, and expanding will cost 50000.
        Assert.Equal(("u1", "Ace", 1, 50000), (GAMESTATE.idLeader, GAMESTATE.nameLeader, GAMESTATE.rankClan, GAMESTATE.expandCost));
        int clanId = GAMESTATE.clanInfo.clanId;
        // The id is stored as an int and as a string padded to 10 characters with X, so clan 7 is
        // saved as 7XXXXXXXXX.
        Assert.Equal(("Stars", clanId.ToString().PadRight(10, 'X'), clanId, 3), (PlayerPrefs.GetString("ClanName"), PlayerPrefs.GetString("clanId"), PlayerPrefs.GetInt("IdClan"), PlayerPrefs.GetInt("ClanAvatar")));

        As("u2", "Bee");
        Read();
        // A player with no clan reads back an empty clan and member: id 0 and empty names.
        Assert.Equal((0, "", ""), (GAMESTATE.clanInfo.clanId, GAMESTATE.clanInfo.name, GAMESTATE.memberInfo.userId));
    }

    [Fact]
    public void FindingClansAndJoinRequests()
    {
        StartHome();
        Create("Stars");
        As("u3", "Cid");
        // u3 makes a level-30 clan as a second candidate for the search.
        Create("Veterans", level: 30);

        As("u2", "Bee");
        List<ClanInfo> found = null;
        // With these arguments the search returns Stars and leaves out the level-30 Veterans.
        Assert.True(Send((ok, err) => DungRequestBehaviour.mFetchRandomClan.Request(1000, 20, ok, err, clans => found = clans)).ok);
        Assert.Equal(new[] { "Stars" }, found.Select(c => c.name));

        Post("/clan/SendJoinClan", "{\"userId\":\"u2\",\"name\":\"Bee\",\"clanId\":" + found[0].clanId + "}");
        List<JoinClanReq> sent = null;
        Assert.True(Send((ok, err) => DungRequestBehaviour.mFethSentJoinClan.Request(ok, err, records => sent = records)).ok);
        Assert.Equal(new[] { "Stars" }, sent.Select(r => r.clanName));

        As("u1", "Ace");
        List<JoinClanReq> received = null;
        Assert.True(Send((ok, err) => DungRequestBehaviour.mFetchJoinClan.Request(ok, err, records => received = records)).ok);
        // The leader sees u2's request with the name u2 sent.
        Assert.Equal(new[] { ("u2", "Bee") }, received.Select(r => (r.userId, r.name)));
    }

    [Fact]
    public void TheLeaderManagesTheClanAndMembersLeave()
    {
        StartHome();
        Create("Stars");
        Join("u2", "u1");
        int clanId = server.Clans.ClanIdOf("u1");

        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mEditClan.Request(new ClanInfo { name = "Comets", avatar = 5, joinFee = 500 }, ok, err)));
        // Expanding needs clan gold; after a 50000 donation it goes through and spends all of it,
        // leaving size 25 and gold 0.
        Assert.Equal((false, "Not enough clan gold"), Send((ok, err) => DungRequestBehaviour.mExpandClan.Request(ok, err)));
        Send((ok, err) => DungRequestBehaviour.mDonateClan.Request(50000, ok, err));
        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mExpandClan.Request(ok, err)));
        Read();
        Assert.Equal(("Comets", 500, 25, 0), (GAMESTATE.clanInfo.name, GAMESTATE.clanInfo.joinFee, GAMESTATE.clanInfo.size, GAMESTATE.clanInfo.gold));

        As("u2", "Bee");
        // Only the leader may kick, so u2 kicking the leader is refused.
        Assert.Equal((false, "Only the clan leader can do this"), Send((ok, err) => DungRequestBehaviour.mKichMember.Request("u1", ok, err)));
        As("u1", "Ace");
        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mKichMember.Request("u2", ok, err)));
        Assert.Equal(new[] { "u1" }, server.Clans.MembersOf(clanId));

        // u2 is taken back in so the leave path can be checked.
        Join("u2", "u1");
        As("u2", "Bee");
        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mLeaveClan.Request(ok, err)));
        Assert.Equal((false, "You are not in a clan"), Send((ok, err) => DungRequestBehaviour.mLeaveClan.Request(ok, err)));
        As("u1", "Ace");
        Assert.Equal((false, "The leader cannot leave the clan"), Send((ok, err) => DungRequestBehaviour.mLeaveClan.Request(ok, err)));
        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mDeleteClan.Request(ok, err)));
        // Deleting the clan clears the leader's clan id to 0 and leaves it no members.
        Assert.Equal((0, 0), (server.Clans.ClanIdOf("u1"), server.Clans.MembersOf(clanId).Count));
    }

    [Fact]
    public void DonatingContributingAndSpendingClanGold()
    {
        StartHome();
        Create("Stars");
        // With social_Quest set to 39, a donation is expected to raise social_Value by one.
        DailyQuestManager.social_Quest = 39;
        int quest = DailyQuestManager.social_Value;
        int points = AchivermentManager.getClanPoint;
        int donations = AchivermentManager.donateToClan;

        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mDonateClan.Request(1000, ok, err)));
        // 1000 donated gold becomes 1000 clan gold and 100 clan points, and the same 100 points go
        // to the clan point achievement.
        Assert.Equal((1000, 100), (GAMESTATE.clanInfo.gold, GAMESTATE.clanInfo.point));
        Assert.Equal((points + 100, donations + 1, quest + 1), (AchivermentManager.getClanPoint, AchivermentManager.donateToClan, DailyQuestManager.social_Value));

        // ContributeClanPoint takes no callback, so the engine runs before the read: clan and
        // member points reach 150, and member gold stays at the 1000 donated.
        DungRequestBehaviour.Instance.ContributeClanPoint(ClanPointSupply.PvP, 50);
        EngineHost.Run(0.1f);
        Read();
        Assert.Equal((150, 150, 1000), (GAMESTATE.clanInfo.point, GAMESTATE.memberInfo.point, GAMESTATE.memberInfo.gold));
        Assert.Equal(points + 150, AchivermentManager.getClanPoint);

        // Spending draws on the member's gold: 1000 - 400 = 600; asking 1000 of the 600 left is
        // refused and changes nothing.
        Assert.Equal((true, null), Send((ok, err) => DungRequestBehaviour.mConsumeClanGold.Request(400, ok, err)));
        Assert.Equal(600, GAMESTATE.memberInfo.gold);
        Assert.Equal((false, "Not enough clan gold"), Send((ok, err) => DungRequestBehaviour.mConsumeClanGold.Request(1000, ok, err)));
        Assert.Equal(600, GAMESTATE.memberInfo.gold);
    }

    [Fact]
    public void AskingTheClanForAidShowsThePopupWithTheWait()
    {
        // Level and prefs are set before StartHome so Home loads with them.
        DecodeData.Set(GAMESTATE.LEVEL, 20);
        PlayerPrefs.SetString("currentID", "u1");
        PlayerPrefs.SetString("NameUser", "Ace");
        StartHome();
        Create("Stars");
        Commands.Run("click BtnClan");
        Assert.Equal("Clan", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.1f);

        Commands.Run("click BtnBegGold");
        EngineHost.Run(0.1f);
        // Once the answer is in, the waiting indicator is hidden, the dialog confirms the ask and
        // the aid popup shows an eight-hour wait before the next ask.
        Assert.False(UIWating.Instance.gameObject.activeSelf);
        Assert.Equal(("Your clan has your request for aid", "Clan"), (DialogConfirm.Instance.textContent.text, DialogConfirm.Instance.txtTit.text));
        Assert.True(PopupClanAid.Instance.gameObject.activeSelf);
        Assert.Equal(("08:00:00", "00:00:00"), (PopupClanAid.Instance.txtAskTime.text, PopupClanAid.Instance.txtAcceptTime.text));

        long wait = -1;
        DungRequestBehaviour.mGetClanAidInfo.Request((ask, accept) => wait = ask, error => { });
        EngineHost.Run(0.1f);
        // The wait comes back in seconds, at most 8 * 3600 = 28800; the 5 second margin allows for
        // time passed since the ask.
        Assert.InRange(wait, 8 * 3600 - 5, 8 * 3600);

        Commands.Run("click BtnBegGold");
        EngineHost.Run(0.1f);
        // A second ask during the wait is refused.
        Assert.Equal("You cannot ask for aid yet", DialogConfirm.Instance.textContent.text);
    }

    void IDisposable.Dispose()
    {
        As(string.Empty, string.Empty);
        // The clan state in GAMESTATE is static, so it is reset to empty objects before the
        // inherited Dispose runs.
        GAMESTATE.clanInfo = new ClanInfo();
        GAMESTATE.memberInfo = new MemberInfo();
        Dispose();
    }
}
