// Stand-in for the game's own server (not rebuilt): listens on 127.0.0.1 and answers the game's requests from what it keeps in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Every request is a POST of a JSON object to a path named after the game's request; every answer is a JSON
    /// object with "status" (0 = done). A GET of a file of the game's storage (its asset bundles) answers the file.
    /// Requests are handled one at a time, so each sees the data the one before left.
    /// </summary>
    public sealed class Server : IDisposable
    {
        HttpListener listener;
        readonly Dictionary<string, Func<JsonObject, JsonObject>> routes = new Dictionary<string, Func<JsonObject, JsonObject>>(StringComparer.OrdinalIgnoreCase);
        readonly object gate = new object();
        Thread loop;

        public ClanPoints ClanPoints { get; } = new ClanPoints();
        public Clans Clans { get; }
        public ClanPvP ClanPvP { get; }
        public VersionCheck VersionCheck { get; } = new VersionCheck();
        public PvPRandomSchedule PvPRandom { get; } = new PvPRandomSchedule();
        public Leaderboard Leaderboard { get; } = new Leaderboard();
        public PvPArena PvPArena { get; } = new PvPArena();
        public BossWorlds BossWorlds { get; } = new BossWorlds();
        public ChatChannels ChatChannels { get; } = new ChatChannels();
        public PhotonChat PhotonChat { get; }
        public CloudSaves CloudSaves { get; } = new CloudSaves();
        public PvPTraffic PvPTraffic { get; } = new PvPTraffic();
        public AssetBundles AssetBundles { get; } = new AssetBundles();
        public Events Events { get; } = new Events();
        public EndlessTop EndlessTop { get; } = new EndlessTop();
        public Tournaments Tournaments { get; } = new Tournaments();
        public PhotonRooms PhotonRooms { get; } = new PhotonRooms();

        /// <summary>The base address the game is pointed at (GAME_SERVER_URL), e.g. http://127.0.0.1:5080.</summary>
        public string Url { get; private set; }

        public int Port { get; private set; }

        Server()
        {
            Clans = new Clans(ClanPoints);
            PhotonChat = new PhotonChat(ChatChannels);
            routes["/clan/ContributeClanPoint"] = Clans.Contribute;
            routes["/clan/CreateClan"] = Clans.Create;
            routes["/clan/ReadClanInfo"] = Clans.Read;
            routes["/clan/ReadFullClanInfo"] = Clans.ReadFull;
            routes["/clan/EditClan"] = Clans.Edit;
            routes["/clan/ExpandClanSize"] = Clans.Expand;
            routes["/clan/DeleteClan"] = Clans.Delete;
            routes["/clan/LeaveClan"] = Clans.Leave;
            routes["/clan/KickMember"] = Clans.Kick;
            routes["/clan/FetchRandomClan"] = Clans.FetchRandom;
            routes["/clan/SendJoinClan"] = Clans.SendJoin;
            routes["/clan/ApproveJoinClan"] = Clans.ApproveJoin;
            routes["/clan/FetchJoinClan"] = Clans.FetchJoin;
            routes["/clan/FetchSentJoinClan"] = Clans.FetchSentJoin;
            routes["/clan/DonateClan"] = Clans.Donate;
            routes["/clan/ConsumeClanGold"] = Clans.Consume;
            routes["/clan/AskClanAid"] = Clans.AskAid;
            routes["/clan/AcceptClanAid"] = Clans.AcceptAid;
            routes["/clan/GetClanAidInfo"] = Clans.AidInfo;
            ClanPvP = new ClanPvP(Clans);
            routes["/clan/SendClanPvP"] = ClanPvP.Send;
            routes["/clan/FetchSentClanPvP"] = ClanPvP.FetchSent;
            routes["/clan/FetchReceivedClanPvP"] = ClanPvP.FetchReceived;
            routes["/clan/CancelSentClanPvP"] = ClanPvP.Cancel;
            routes["/clan/ApproveClanPvP"] = ClanPvP.Approve;
            routes["/clan/ReadClanPvPInfo"] = ClanPvP.ReadInfo;
            routes["/clan/BeginClanPvPMatch"] = ClanPvP.Begin;
            routes["/clan/StoreClanPvPHistory"] = ClanPvP.Store;
            routes["/clan/ReadClanPvPHistory"] = ClanPvP.ReadHistory;
            routes["/CheckVersionUpdate"] = VersionCheck.Check;
            routes["/ReadPvPRandomInfo"] = PvPRandom.Read;
            routes["/UpdateLeaderBoardUser"] = Leaderboard.Update;
            routes["/ReadLeaderBoard"] = Leaderboard.Read;
            routes["/StorePvPArenaRecord"] = PvPArena.Store;
            routes["/ReadTopPvPArena"] = PvPArena.ReadTop;
            routes["/JoinBossWorld"] = BossWorlds.Join;
            routes["/AddChannelMessage"] = ChatChannels.Add;
            routes["/LoadChannelHistory"] = ChatChannels.LoadHistory;
            routes["/chat/Connect"] = PhotonChat.Connect;
            routes["/chat/Disconnect"] = PhotonChat.Disconnect;
            routes["/chat/Service"] = PhotonChat.Service;
            routes["/chat/Subscribe"] = PhotonChat.Subscribe;
            routes["/chat/Unsubscribe"] = PhotonChat.Unsubscribe;
            routes["/chat/Publish"] = PhotonChat.Publish;
            routes["/chat/SendPrivate"] = PhotonChat.SendPrivate;
            routes["/chat/AddFriends"] = PhotonChat.AddFriends;
            routes["/chat/RemoveFriends"] = PhotonChat.RemoveFriends;
            routes["/chat/SetStatus"] = PhotonChat.SetStatus;
            routes["/SendSyncData"] = CloudSaves.Send;
            routes["/ReadSyncData"] = CloudSaves.Read;
            routes["/PvPBalanceTraffic"] = PvPTraffic.Balance;
            routes["/PvPRandomTraffic"] = PvPTraffic.RandomShip;
            routes["/ValidateBeforePlay"] = PvPTraffic.Validate;
            routes["/GetInforEvent"] = Events.Info;
            routes["/GetAwardEvent"] = Events.Award;
            routes["/PushEvent"] = Events.Push;
            routes["/GetTopEvent"] = Events.Top;
            routes["/PushEndless"] = EndlessTop.Push;
            routes["/ReadTournamentConfig"] = Tournaments.ReadConfig;
            routes["/ReadTournamentDetail"] = Tournaments.ReadDetail;
            routes["/PlayTournament"] = Tournaments.Play;
            routes["/UpdateTopTournament"] = Tournaments.UpdateTop;
            routes["/ReadTopAllTournament"] = Tournaments.ReadTopAll;
            routes["/UpdateTopAllTournament"] = Tournaments.UpdateTopAll;
            routes["/photon/JoinOrCreateRoom"] = PhotonRooms.JoinOrCreate;
            routes["/photon/JoinRoom"] = PhotonRooms.Join;
            routes["/photon/LeaveRoom"] = PhotonRooms.Leave;
            routes["/photon/SetPlayerProperties"] = PhotonRooms.SetProperties;
            routes["/photon/RaiseEvent"] = PhotonRooms.RaiseEvent;
            routes["/photon/Receive"] = PhotonRooms.Receive;
        }

        /// <summary>Starts listening on 127.0.0.1 at the port; port 0 takes a free one. The server answers until stopped.</summary>
        public static Server Start(int port)
        {
            var server = new Server();
            for (int attempt = 0; ; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                try
                {
                    server.Listen(chosen);
                    return server;
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    // Another program took the free port first: take another.
                }
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Listen(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException)
            {
                listener.Close();
                throw;
            }
            Port = port;
            Url = "http://127.0.0.1:" + port;
            loop = new Thread(Serve) { IsBackground = true, Name = "GameServer " + port };
            loop.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                    // The caller went away before the answer was written.
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int code;
            JsonObject answer;
            Func<JsonObject, JsonObject> route;
            byte[] file = request.HttpMethod == "GET" ? AssetBundles.Download(request.RawUrl.Split('?')[0]) : null;
            if (file != null)
            {
                // A file of the game's storage: its bytes.
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = file.Length;
                context.Response.OutputStream.Write(file, 0, file.Length);
                context.Response.Close();
                return;
            }
            if (!routes.TryGetValue(request.Url.AbsolutePath.TrimEnd('/'), out route))
            {
                code = 404;
                answer = Error("no request " + request.Url.AbsolutePath);
            }
            else if (request.HttpMethod != "POST")
            {
                code = 405;
                answer = Error("requests are POSTed");
            }
            else
            {
                JsonObject body = null;
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                try
                {
                    body = JsonNode.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text) as JsonObject;
                }
                catch (JsonException)
                {
                }
                if (body == null)
                {
                    code = 400;
                    answer = Error("the body is not a JSON object");
                }
                else
                {
                    lock (gate)
                    {
                        answer = route(body);
                    }
                    code = 200;
                }
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.StatusCode = code;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonObject Error(string message)
        {
            return new JsonObject { ["error"] = message };
        }

        public void Stop()
        {
            if (listener == null || !listener.IsListening) return;
            listener.Stop();
            listener.Close();
            if (loop != null && loop != Thread.CurrentThread) loop.Join();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
