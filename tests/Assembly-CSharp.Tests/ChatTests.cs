/*
 * Exercises Home's chat, friends, play-with-me invites and profile cards end to end against the
 * game server from StartServer, the test's own game being the first player and each GameCopy
 * another. StartHome starts that server on its first call and keeps it in a field; later calls
 * only set prefs and reload Home. SecondPlayer records every copy so that Dispose resets each one
 * and deletes its prefs file. A copy's types come from its own load context, not the ones this
 * test compiles against, so its objects are reached through reflection and dynamic and cast where
 * read. Each exchange runs both engines, EngineHost.Run here and wait on the copy, before a result
 * is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon.Chat;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The chat, friends and profiles from Home, against the game server stand-in (which keeps the Photon Chat cloud).
// Where a job needs two players, the test's own game talks with a second copy of the game (GameCopy).
public class ChatTests : SceneTest, IDisposable
{
    // The world channel of the players' country group (US: group A), and the clan channel of clan 7.
    const string World = "ADIDIDIDA0World";
    /// <summary>
    /// The clan channel's name is this id with Clan appended, as both the server history and the
    /// joined channels show.
    /// </summary>
    const string ClanId = "7XXXXXXXXX";

    /// <summary>
    /// Null until the first StartHome; xUnit makes a new instance for every test, so each test gets
    /// its own server.
    /// </summary>
    GameServer.Server server;
    readonly List<GameCopy> copies = new List<GameCopy>();

    // Home, with the player named (or not) and in clan 7 when asked.
    void StartHome(string name = "Ace", bool inClan = false)
    {
        // Out of the random-ship hour, so that a play-with-me match is played with the players' own ships.
        if (server == null) (server = StartServer()).PvPRandom.Enabled = false;
        // Both players set country US, so they end up in the same world channel.
        PlayerPrefs.SetString("countryCode", "US");
        if (name != null) PlayerPrefs.SetString("NameUser", name);
        if (inClan)
        {
            PlayerPrefs.SetString("ClanName", "Stars");
            PlayerPrefs.SetString("clanId", ClanId);
        }
        SceneManager.LoadScene("Home");
        EngineHost.Run(0.3f);
    }

    // The player taps the chat button, and the chat connects.
    static void OpenChat()
    {
        Click("BtnChat");
        // Half a second covers the connection's round trip through the server before IsConnected
        // is checked.
        EngineHost.Run(0.5f);
    }

    // The second player: a copy of the game on Home, named, with its chat open.
    GameCopy SecondPlayer(string name = "Bee")
    {
        var copy = new GameCopy();
        // The copy is listed before it runs anything, so Dispose still cleans it up if a later
        // step throws.
        copies.Add(copy);
        copy.SetPref("countryCode", "US");
        copy.SetPref("NameUser", name);
        // The prefs are set before Home loads, so the copy starts named and in the same country as
        // the first player.
        copy.Run("scene Home", "wait 0.3", "click BtnChat", "wait 0.5");
        return copy;
    }

    void IDisposable.Dispose()
    {
        // xUnit calls this after each test; copies go first, then the PvP mode is reset, then the
        // class's other Dispose runs.
        foreach (GameCopy copy in copies) copy.Dispose();
        // The PvP match a play-with-me room starts is never played here: put back what it set, as its end does.
        PvPGameManager.CheckResetPVPMode();
        // An explicit interface member cannot be called by its simple name, so this reaches the
        // inherited Dispose, not this method, and does not recurse.
        Dispose();
    }

    /// <summary>
    /// Finds the object by name and calls its Button's click handler directly, passing no pointer
    /// event data.
    /// </summary>
    static void Click(string name) => GameObject.Find(name).GetComponent<Button>().OnPointerClick(null);

    static UIChatChannel Tab(string name) => GameObject.Find(name).GetComponent<UIChatChannel>();

    // The player types the text in the channel and presses enter.
    static void Type(UIChatChannel channel, string text)
    {
        channel.InputFieldChat.text = text;
        // The message goes out from onEndEdit, which is invoked here by hand as pressing enter
        // would.
        channel.InputFieldChat.onEndEdit.Invoke(text);
    }

    [Fact]
    public void ANameEnteredInThePopupIsTheOneTheChatConnectsWith()
    {
        // With no Facebook session and no NameUser, opening the chat shows the name popup before
        // any connection.
        Facebook.Unity.FB.LogOut();
        StartHome(name: null);
        OpenChat();
        // A blank name is refused: the popup stays and NameUser stays empty.
        Commands.Run("type InputName  ");
        Commands.Run("click BtnOkName");
        Assert.True(UIInputName.Instance.gameObject.activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("NameUser"));
        Commands.Run("type InputName Ace");
        Commands.Run("click BtnOkName");
        EngineHost.Run(0.5f);
        Assert.Equal(("Ace", false), (PlayerPrefs.GetString("NameUser"), UIInputName.Instance.gameObject.activeSelf));
        Assert.True(ChatHandler.Instance.IsConnected);
    }

    [Fact]
    public void ConnectingSavesTheNameJoinsTheWorldAndClanChannelsAndLoadsTheClanHistory()
    {
        // A player not signed in with Facebook chats under the name they give.
        Facebook.Unity.FB.LogOut();
        StartHome(name: null, inClan: true);
        // One clan message is stored on the server before connecting; the tab later shows it under
        // Cid, the part of the sender id after its first ten characters.
        server.ChatChannels.Add(new JsonObject { ["channel"] = ClanId + "Clan", ["Sender"] = "0123456789Cid", ["Message"] = new MessageData(MessageCmd.Chat, "gg all").ToMessage() });

        OpenChat();
        Assert.True(UIInputName.Instance.gameObject.activeSelf);
        Assert.False(ChatHandler.Instance.IsConnected);

        // An empty username leaves the chat unconnected; only a non-empty one connects and is
        // stored as NameUser.
        UIInputName.Instance.Hide();
        Commands.Run("type InputFieldUsername");
        OpenChat();
        Assert.False(ChatHandler.Instance.IsConnected);
        UIInputName.Instance.Hide();
        Commands.Run("type InputFieldUsername Ace");
        OpenChat();
        Assert.Equal("Ace", PlayerPrefs.GetString("NameUser"));
        Assert.True(ChatHandler.Instance.IsConnected);
        Assert.True(ChatPanelManager.Instance.gameObject.activeSelf);
        // Sorted so the check holds whatever order the two channels were joined in.
        Assert.Equal(new[] { ClanId + "Clan", World }, server.PhotonChat.Channels.OrderBy(c => c));
        Assert.Equal((World, ClanId + "Clan"), (Tab("WorldChannel").channelInfo.ToChannelInfo(), Tab("ClanChannel").channelInfo.ToChannelInfo()));
        UIMessageItem history = (UIMessageItem)Tab("ClanChannel").mMessages.Single();
        Assert.Equal(("Cid", "gg all"), (history.txtName.text, history.txtMessage.text));
    }

    [Fact]
    public void AWorldMessageReachesTheOtherPlayerCutTo100CharactersAndTheNextWaits()
    {
        StartHome();
        OpenChat();
        GameCopy bee = SecondPlayer();

        // A 150-character message reaches the other copy as its first 100 characters.
        Commands.Run("type WorldChannel/InputFieldChat " + new string('a', 150));
        EngineHost.Run(0.2f);
        bee.Run("wait 0.2");
        dynamic received = bee.Component("WorldChannel", "UIChatChannel").mMessages[0];
        Assert.Equal(("Ace", new string('a', 100)), ((string)received.txtName.text, (string)received.txtMessage.text));

        // A second send within 3 s is refused with the wait notice; after the 3 s the copy still
        // holds one message, so the refused text was not queued and sent later.
        Type(Tab("WorldChannel"), "again");
        Assert.Equal("Wait 3 seconds", DialogConfirm.Instance.textContent.text);
        EngineHost.Run(3f);
        bee.Run("wait 0.2");
        Assert.Equal(1, (int)bee.Component("WorldChannel", "UIChatChannel").mMessages.Count);
    }

    [Fact]
    public void APrivateMessageOpensAPrivateTabAndChatHeadOnTheReceiverSide()
    {
        StartHome();
        OpenChat();
        GameCopy bee = SecondPlayer();

        // Ace meets Bee in the world channel, taps Bee's picture and writes to Bee.
        MeetInWorld(bee);
        ((UIMessageItem)Tab("WorldChannel").mMessages.Single()).btnAvatar.OnPointerClick(null);
        // Tapping the sender's picture opened a private channel under PrivateChannels, named after
        // that player.
        UIChatChannel conversation = GameObject.Find("PrivateChannels").GetComponentInChildren<UIChatChannel>();
        Assert.Equal("Bee", conversation.channelInfo.channelName);
        Type(conversation, "psst");
        EngineHost.Run(0.2f);
        bee.Run("wait 0.2");

        // On the receiving copy the channel is a prefab clone named after the sender, and its chat
        // head marks the unread message.
        dynamic beeConversation = bee.Component("PrivateChannel(Clone)", "UIChatChannel");
        Assert.Equal(("Ace", "psst"), ((string)beeConversation.channelInfo.channelName, (string)beeConversation.mMessages[0].txtMessage.text));
        dynamic head = bee.Find("UIChatHeadItem");
        Assert.Equal(("Ace", true), ((string)head.txtName.text, (bool)head.objNewMessage.activeSelf));
    }

    // Bee says hello in the world channel: Ace meets Bee there.
    static ChatUserData MeetInWorld(GameCopy bee)
    {
        // Drives the copy's world input through dynamic, setting the text and invoking onEndEdit
        // just as Type does here.
        dynamic beeWorld = bee.Component("WorldChannel", "UIChatChannel");
        beeWorld.InputFieldChat.text = "hello";
        beeWorld.InputFieldChat.onEndEdit.Invoke("hello");
        bee.Run("wait 0.2");
        EngineHost.Run(0.2f);
        // The sender info returned here is what AddFriend and ChannelData.Parse take in the friend
        // tests.
        return Tab("WorldChannel").mMessages.Last().info;
    }

    [Fact]
    public void AFriendRequestIsDeniedThenAcceptedAndBothListsAreKeptInPrefs()
    {
        StartHome();
        OpenChat();
        GameCopy bee = SecondPlayer();
        ChatUserData beeUser = MeetInWorld(bee);
        dynamic beeChat = bee.Static("ChatHandler", "Instance");

        // Friend calls go through the command line with JSON arguments: the user for AddFriend,
        // and the channel built from it plus the text hi for SendFriendRequest.
        string beeChannel = JsonConvert.SerializeObject(ChannelData.Parse(beeUser));
        Commands.Run("ChatHandler.AddFriend " + JsonConvert.SerializeObject(beeUser));
        Commands.Run("ChatHandler.SendFriendRequest " + beeChannel + " hi");
        bee.Run("wait 0.2");
        Assert.Equal("Ace", (string)beeChat.waitingRequestList[0].name);
        // Denying empties the waiting list and adds no friend, which lets the same request be sent
        // again.
        beeChat.DenyFriendRequest(beeChat.waitingRequestList[0]);
        Assert.Equal((0, 0), ((int)beeChat.waitingRequestList.Count, (int)beeChat.FriendList.Count));

        Commands.Run("ChatHandler.SendFriendRequest " + beeChannel + " hi");
        bee.Run("wait 0.2");
        string request = JsonConvert.SerializeObject(beeChat.waitingRequestList[0]);
        // The copy accepts with the same two commands, fed the request it received, serialized
        // back to JSON.
        bee.Run("ChatHandler.AddFriend " + request, "ChatHandler.AcceptFriend " + request);
        Assert.Equal((0, "Ace"), ((int)beeChat.waitingRequestList.Count, (string)beeChat.FriendList[0].name));
        // Each side keeps the other's name in its own FriendListB pref.
        Assert.Contains("\"Ace\"", bee.GetPref("FriendListB"));
        Assert.Equal("Bee", ChatHandler.Instance.FriendList.Single().name);
        Assert.Contains("\"Bee\"", PlayerPrefs.GetString("FriendListB"));
    }

    [Fact]
    public void FriendStatusesReachTheOtherSideUntilTheFriendIsRemoved()
    {
        StartHome();
        OpenChat();
        GameCopy bee = SecondPlayer();
        ChatUserData beeUser = MeetInWorld(bee);
        var statuses = new List<(string, int)>();
        // Collects every friend status update as a pair of user id and status.
        ChatHandler.Instance.FriendStatusUpdateDelegate += s => statuses.Add((s.user, s.status));

        ChatHandler.Instance.AddFriend(beeUser);
        EngineHost.Run(1f);
        Assert.Equal(new[] { (beeUser.SenderID, ChatUserStatus.Online) }, statuses);
        bee.Static("ChatHandler", "Instance").SetPlayingStatus();
        EngineHost.Run(1f);
        Assert.Equal((beeUser.SenderID, ChatUserStatus.Playing), statuses.Last());
        Assert.Equal(ChatUserStatus.Playing, ChatHandler.Instance.GetFriendStatus(beeUser));

        ChatHandler.Instance.RemoveFriend(beeUser);
        Assert.Empty(ChatHandler.Instance.FriendList);
        Assert.DoesNotContain("Bee", PlayerPrefs.GetString("FriendListB"));
        // After RemoveFriend the copy's disconnect brings no update: the list still holds only the
        // two received before.
        bee.Static("ChatHandler", "Instance").Disconnected();
        bee.Run("wait 0.2");
        EngineHost.Run(1f);
        Assert.Equal(2, statuses.Count);
    }

    [Fact]
    public void AChatLeftOnPurposeAndOpenedAgainOffersToReconnectWhenItDrops()
    {
        StartHome();
        OpenChat();
        // Leaving by hand shows no reconnect dialog, and opening the chat again connects.
        ChatHandler.Instance.Disconnected();
        EngineHost.Run(0.2f);
        Assert.False(DialogConfirm.Instance.gameObject.activeSelf);
        OpenChat();
        Assert.True(ChatHandler.Instance.IsConnected);

        // The same player joins the chat on another device, which drops this connection.
        server.PhotonChat.Connect(new JsonObject { ["userId"] = ChatHandler.Instance.chatClient.UserId });
        EngineHost.Run(0.2f);
        Assert.Equal((false, true), (ChatHandler.Instance.IsConnected, DialogConfirm.Instance.gameObject.activeSelf));
    }

    [Fact]
    public void PlayWithMePostsTheBetAndOpensA1v1ChatRoomFromLevel5()
    {
        StartHome();
        OpenChat();
        GameCopy bee = SecondPlayer();
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        // Level 4 is one short of the 5 needed: the bet is refused with the message and no room is
        // joined.
        DecodeData.Set(GAMESTATE.LEVEL, 4);

        Tab("WorldChannel").pwmButton.OnPointerClick(null);
        Click("BtnBetGold1000");
        Assert.Equal("Pass 4 campaign levels first", DialogConfirm.Instance.textContent.text);
        EngineHost.Run(0.5f);
        Assert.False(PhotonNetwork.inRoom);

        DecodeData.Set(GAMESTATE.LEVEL, 5);
        // No invite is posted while the match server cannot be reached.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        Tab("WorldChannel").pwmButton.OnPointerClick(null);
        Click("BtnBetGold1000");
        EngineHost.Run(0.5f);
        bee.Run("wait 0.2");
        Assert.Equal((false, 0), (PhotonNetwork.inRoom, (int)bee.Component("WorldChannel", "UIChatChannel").mMessages.Count));
        // Reachability is restored, since the rest of the test needs the match server.
        EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tab("WorldChannel").pwmButton.OnPointerClick(null);
        Click("BtnBetGold1000");
        EngineHost.Run(0.5f);
        PvPGameConfig config = TSingleton<PvPGameFlowHandler>.Instance.Config;
        // A 1000-gold bet makes a 1vs1 chat match for two players, in a room named Code_ plus the
        // invite's room code, which the other copy reads back from its invite.
        Assert.Equal((1000, BetType.Gold, PVPType.PvP1vs1Chat, 2), (config.bet, config.betType, config.pvpType, config.maxPlayer));
        Assert.Equal("Code_" + ItemManager.pwmData.roomCode, PhotonNetwork.room.Name);
        Assert.Equal("PvPRoom", EngineHost.ActiveScene);

        bee.Run("wait 0.2");
        dynamic invite = bee.Component("WorldChannel", "UIChatChannel").mMessages[0];
        Assert.Equal(("Ace", "1,000", ItemManager.pwmData.roomCode), ((string)invite.txtName.text, (string)invite.txtBet.text, (int)invite.data.roomCode));
    }

    [Fact]
    public void APlayWithMeInviteTakenByAnotherPlayerStartsTheirMatchAndClosesForEveryone()
    {
        StartHome();
        OpenChat();
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        GameCopy bee = SecondPlayer(), cid = SecondPlayer("Cid");
        // GAMESTATE.GOLD is the pref key gold is kept under, so copying its string gives each copy
        // the same 5000 gold.
        foreach (GameCopy copy in new[] { bee, cid }) copy.SetPref(GAMESTATE.GOLD, PlayerPrefs.GetString(GAMESTATE.GOLD));
        Tab("WorldChannel").pwmButton.OnPointerClick(null);
        Click("BtnBetGold1000");
        EngineHost.Run(0.5f);

        bee.Run("wait 0.2", "click WorldChannel/Content/0/BtnPlay");
        // Both engines advance in turn, 0.1 s each for 50 rounds (5 s), so each side's step can
        // meet the other's answer.
        for (int i = 0; i < 50; i++)
        {
            EngineHost.Run(0.1f);
            bee.Run("wait 0.1");
        }
        // The host has 4000 left: 5000 less the 1000 bet, once the match loads.
        Assert.Equal(("LoadingEndLessMulti", 4000), (EngineHost.ActiveScene, DecodeData.Get(GAMESTATE.GOLD)));
        Assert.Equal("LoadingEndLessMulti", (string)bee.Static("UnityEngine.EngineHost", "ActiveScene"));

        cid.Run("wait 0.2");
        // A third player sees the taken invite closed with no Play button, and tapping its place
        // leaves them on Home.
        dynamic invite = cid.Component("0", "UIPlayWithMeItem");
        Assert.Equal((true, false), ((bool)invite.objClosed.activeSelf, (bool)invite.btnPlay.gameObject.activeSelf));
        cid.Run("click WorldChannel/Content/0/BtnPlay", "wait 0.5");
        Assert.Equal("Home", (string)cid.Static("UnityEngine.EngineHost", "ActiveScene"));
    }

    [Fact]
    public void AnInviteTakenWhileTheMatchServerCannotBeReachedStaysOpen()
    {
        StartHome();
        OpenChat();
        DecodeData.Set(GAMESTATE.LEVEL, 5);
        DecodeData.Set(GAMESTATE.GOLD, 5000);
        GameCopy bee = SecondPlayer();
        foreach (string key in new[] { GAMESTATE.LEVEL, GAMESTATE.GOLD }) bee.SetPref(key, PlayerPrefs.GetString(key));
        bee.Run("click WorldChannel/BtnPlayWithMe", "click BtnBetGold1000", "wait 0.5");
        EngineHost.Run(0.3f);

        // With the match server unreachable, taking the copy's invite joins no room, keeps Home
        // and leaves the invite open.
        EngineHost.InternetReachability = NetworkReachability.NotReachable;
        Commands.Run("click WorldChannel/Content/0/BtnPlay");
        EngineHost.Run(0.5f);
        UIPlayWithMeItem invite = (UIPlayWithMeItem)Tab("WorldChannel").mMessages.Single();
        Assert.Equal((false, "Home", false, true), (PhotonNetwork.inRoom, EngineHost.ActiveScene, invite.objClosed.activeSelf, invite.btnPlay.gameObject.activeSelf));
    }

    [Fact]
    public void ProfilesShowAFriendsNameLevelAndShips()
    {
        StartHome();
        ProfileFriendView.Instance.Show(new Friends { id = "fb1", name = "A very long friend name", highWaveEndless = 42, level = 17, bestSpaceship = 5, limit = 3, power = 4, combatPower = 25 });
        EngineHost.Run(0.5f);
        ProfileFriendView view = ProfileFriendView.Instance;
        Assert.Equal(0f, view.transform.position.y, 3);
        // Expected: the 23-character name cut to its first 15, limit 3 as 13 and power 4 as 16
        // (each plus 10), combatPower 25 as 25000, and bestSpaceship 5 as sprite index 4.
        Assert.Equal(("A very long frie", "42", "17", "13", "16", "25000"), (view.txtName.text, view.txtHighWave.text, view.txtLevel.text, view.txtLimit.text, view.txtPower.text, view.txtCombatPower.text));
        Assert.Same(view.bestSpaceship.listSprite[4], view.bestSpaceship.GetComponent<SpriteRenderer>().sprite);

        UIProfileFriend.Instance.Show(new User { k = "fb2", n = "Cid", b = 30, c = 12, e = 40, f = 1, g = 2, h = 1 });
        UIProfileFriend popup = UIProfileFriend.Instance;
        Assert.True(popup.gameObject.activeSelf);
        // For a User: campaign from c, endless from b, limit f 1 as 11 and power g 2 as 12, combat
        // e 40 as 40000, and ship h 1 as sprite index 2.
        Assert.Equal(("Cid", "12", "30", "11", "12", "40000"), (popup.txtName.text, popup.txtCampaign.text, popup.txtEndless.text, popup.txtLimit.text, popup.txtPower.text, popup.txtCombat.text));
        Assert.Same(popup.listSpaceship[2], popup.imgSpaceship.sprite);
    }

    [Fact]
    public void APvPPlayersCardShowsTheirNameCombatPowerWinsAndVip()
    {
        PvPPlayerProfile card = null;
        Load(() =>
        {
            card = new GameObject("PvPPlayerProfile", typeof(RectTransform)).AddComponent<PvPPlayerProfile>();
            card.rankLayout = CardImage("RankLayout", card, 8);
            card.medal = CardImage("Medal", card, 8);
            card.stars = new[] { CardImage("Star0", card, 2), CardImage("Star1", card, 2), CardImage("Star2", card, 2) };
            card.avata = CardImage("Avatar", card, 10);
            card.flag = CardImage("Flag", card, 4);
        });
        ItemManager.pvpMode = PvPMode.Normal;
        card.SetData(new PvPPlayerData { name = "Dax", cp = 123456, winPercent = 64, pvpPoint = 2500, vip = 3, countryCode = "US", ownedShip = 2 });
        // Numbers get thousands separators and the win rate a percent sign; ownedShip 2 picks
        // avatar sprite 2.
        Assert.Equal(("Dax", "123,456", "64%", "2,500", "VIP 3"), (card.nickname.text, card.cp.text, card.win.text, card.pvpPoint.text, card.vip.text));
        Assert.True(card.vip.gameObject.activeSelf);
        Assert.Same(card.avata.listSprite[2], card.avata.GetComponent<Image>().sprite);
    }

    static ImageChange CardImage(string name, PvPPlayerProfile card, int sprites)
    {
        // Each image gets its own child object with an Image and a list of blank sprites, so the
        // card can switch sprites by index.
        var image = Child(card.gameObject, name).AddComponent<ImageChange>();
        image.gameObject.AddComponent<Image>();
        image.listSprite = Enumerable.Range(0, sprites).Select(_ => new Sprite()).ToArray();
        return image;
    }
}

// A second copy of the game, as a second player's device runs it: the start's assemblies (engine stand-in, plugins,
// the game's scripts, the start) loaded again in a load context of their own, so that the copy has its own engine
// world, device id, PlayerPrefs file and game state, and meets this one only through the game server.
// The test drives it with the start's command lines and reads its objects.
sealed class GameCopy
{
    /// <summary>
    /// Only these four are loaded again; for any other name Load returns null and the default
    /// context supplies it, so framework and test-library types stay shared with this process.
    /// </summary>
    static readonly string[] Copied = { "UnityEngine", "Plugins", "Assembly-CSharp", "example" };

    sealed class Context : AssemblyLoadContext
    {
        public Context() : base("GameCopy") { }

        protected override Assembly Load(AssemblyName name)
        {
            // A request for Assembly-CSharp loads Assembly-CSharp.dll from the test's base
            // directory into this context.
            return Copied.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    readonly Context context = new Context();
    readonly string prefs;

    public GameCopy()
    {
        // A fresh temp file for each copy, so no two copies share prefs.
        prefs = Path.Combine(Path.GetTempPath(), $"test-{Guid.NewGuid():N}.copy.prefs.json");
        // The device id and prefs path are set before Reset and Register run, so the copy's engine
        // starts with its own identity and file.
        Type("UnityEngine.EngineHost").GetField("DeviceId").SetValue(null, Guid.NewGuid().ToString("N"));
        Type("UnityEngine.PlayerPrefs").GetProperty("Path").SetValue(null, prefs);
        Type("UnityEngine.EngineHost").GetMethod("Reset").Invoke(null, null);
        Type("Scenes").GetMethod("Register").Invoke(null, null);
    }

    Type Type(string name)
    {
        // Looks in each copied assembly in turn and returns the first match, so the type is the
        // copy's own, not this process's type of the same name.
        foreach (string assembly in Copied)
        {
            Type type = context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name);
            if (type != null) return type;
        }
        throw new ArgumentException("no type " + name);
    }

    // Lines of the start's input: "scene Home", "click BtnChat", "wait 0.5"...
    public void Run(params string[] lines)
    {
        // Each line is invoked on the copy's Commands through reflection, so it acts on the copy's
        // world only.
        foreach (string line in lines) Type("Commands").GetMethod("Run").Invoke(null, new object[] { line });
    }

    public void SetPref(string key, string value) => Type("UnityEngine.PlayerPrefs").GetMethod("SetString").Invoke(null, new object[] { key, value });

    /// <summary>
    /// The two-argument GetString overload is picked by parameter types; a missing key reads as
    /// empty.
    /// </summary>
    public string GetPref(string key) => (string)Type("UnityEngine.PlayerPrefs").GetMethod("GetString", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { key, "" });

    /// <summary>
    /// FlattenHierarchy lets a static property declared on a base class be found through the named
    /// type.
    /// </summary>
    public dynamic Static(string type, string property) => Type(type).GetProperty(property, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);

    // The component of that type on the active object of that name.
    public dynamic Component(string objectName, string type)
    {
        object go = Type("UnityEngine.GameObject").GetMethod("Find").Invoke(null, new object[] { objectName });
        // GetComponent is given the copy's own type, since a type from this process would not
        // match the copy's components.
        return go.GetType().GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { Type(type) });
    }

    // The scene's first component of that type.
    public dynamic Find(string type) =>
        Type("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type), typeof(bool) }).Invoke(null, new object[] { Type(type), false });

    public void Dispose()
    {
        // Resets the copy's engine world, then removes its prefs file.
        Type("UnityEngine.EngineHost").GetMethod("Reset").Invoke(null, null);
        File.Delete(prefs);
    }
}
