// Stand-in for Photon Chat's ChatClient (ExitGames.Client.Photon.Chat): called members only. The Photon Chat cloud is
// kept by the game server stand-in (its address the GAME_SERVER_URL setting), so that two running copies of the game
// talk: each operation is sent there at once, and Service() collects what the cloud sent this client and hands it to
// the listener, as the SDK dispatches incoming events. Messages travel as text (the game sends only text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        private const string DEFAULT_SERVER_URL = "http://127.0.0.1:5080";
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly IChatClientListener listener;
        private readonly Queue<Action> incoming = new Queue<Action>();
        private ChatState state = ChatState.Uninitialized;
        private string connection;

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        public string UserId { get; private set; }

        private bool CanChat
        {
            get { return state == ChatState.ConnectedToFrontEnd; }
        }

        // Connects as authValues.UserId; OnConnected follows from Service(), or OnDisconnected when the cloud cannot be
        // reached.
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (authValues == null || string.IsNullOrEmpty(authValues.UserId))
            {
                listener.DebugReturn(DebugLevel.ERROR, "Connect failed: no UserId specified in authentication values.");
                return false;
            }
            if (state == ChatState.ConnectingToFrontEnd || state == ChatState.ConnectedToFrontEnd)
            {
                listener.DebugReturn(DebugLevel.ERROR, "Connect failed: already connected.");
                return false;
            }
            UserId = authValues.UserId;
            // The stub moves straight to ConnectingToFrontEnd without telling the listener; the
            // Photon Chat SDK passes through its name server and authentication states first and
            // reports each change with OnChatStateChange.
            state = ChatState.ConnectingToFrontEnd;
            JsonObject answer = Application.internetReachability == NetworkReachability.NotReachable ? null
                : Send("Connect", new JsonObject { ["appId"] = appId, ["appVersion"] = appVersion, ["userId"] = UserId });
            if (answer == null || (int)answer["status"] != 0)
            {
                ReceiveDisconnect();
                return true;
            }
            connection = (string)answer["connection"];
            return true;
        }

        // Delivers to the listener what the cloud sent since the last call.
        public void Service()
        {
            if (connection != null)
            {
                JsonObject answer = Send("Service", new JsonObject { ["connection"] = connection });
                if (answer == null)
                {
                    ReceiveDisconnect();
                }
                else
                {
                    foreach (JsonNode e in (JsonArray)answer["events"])
                    {
                        Receive((JsonObject)e);
                    }
                }
            }
            int count = incoming.Count;
            for (int i = 0; i < count; i++)
            {
                incoming.Dequeue()();
            }
        }

        // Leaves the cloud; OnDisconnected follows from Service().
        public void Disconnect()
        {
            if (state != ChatState.ConnectingToFrontEnd && state != ChatState.ConnectedToFrontEnd)
            {
                return;
            }
            Send("Disconnect", new JsonObject { ["connection"] = connection });
            ReceiveDisconnect();
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CheckCanChat("Subscribe") || channels == null || channels.Length == 0)
            {
                return false;
            }
            return Operation("Subscribe", new JsonObject { ["channels"] = Names(channels), ["history"] = messagesFromHistory });
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CheckCanChat("Unsubscribe") || channels == null || channels.Length == 0)
            {
                return false;
            }
            return Operation("Unsubscribe", new JsonObject { ["channels"] = Names(channels) });
        }

        // Publishes into a channel this client subscribed to. With forwardAsWebhook the cloud also passes the message
        // on to the game's web service, which keeps the channel's history.
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
        {
            if (string.IsNullOrEmpty(channelName) || message == null || !CheckCanChat("PublishMessage"))
            {
                return false;
            }
            Operation("Publish", new JsonObject { ["channel"] = channelName, ["message"] = message.ToString(), ["webhook"] = forwardAsWebhook });
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (string.IsNullOrEmpty(target) || message == null || !CheckCanChat("SendPrivateMessage"))
            {
                return false;
            }
            return Operation("SendPrivate", new JsonObject { ["target"] = target, ["message"] = message.ToString() });
        }

        public bool AddFriends(string[] friends)
        {
            if (!CheckCanChat("AddFriends") || friends == null || friends.Length == 0)
            {
                return false;
            }
            return Operation("AddFriends", new JsonObject { ["friends"] = Names(friends) });
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!CheckCanChat("RemoveFriends") || friends == null || friends.Length == 0)
            {
                return false;
            }
            return Operation("RemoveFriends", new JsonObject { ["friends"] = Names(friends) });
        }

        public bool SetOnlineStatus(int status)
        {
            if (!CheckCanChat("SetOnlineStatus"))
            {
                return false;
            }
            return Operation("SetStatus", new JsonObject { ["status"] = status });
        }

        private bool CheckCanChat(string operation)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to front end server.");
            }
            return CanChat;
        }

        // Sends an operation of this connection; false when the cloud cannot be reached (the connection is lost).
        private bool Operation(string name, JsonObject request)
        {
            request["connection"] = connection;
            if (Send(name, request) == null)
            {
                ReceiveDisconnect();
                return false;
            }
            return true;
        }

        // Posts to the cloud's /chat/<name>; the answer, or null when the cloud cannot be reached.
        private static JsonObject Send(string name, JsonObject request)
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            url = (string.IsNullOrEmpty(url) ? DEFAULT_SERVER_URL : url).TrimEnd('/') + "/chat/" + name;
            try
            {
                using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Content = new StringContent(request.ToJsonString(), Encoding.UTF8, "application/json");
                    using (HttpResponseMessage response = http.Send(message))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            return null;
                        }
                        return JsonNode.Parse(response.Content.ReadAsStringAsync().Result) as JsonObject;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is System.IO.IOException || e is InvalidOperationException)
            {
                return null;
            }
        }

        private static JsonArray Names(string[] names)
        {
            var array = new JsonArray();
            foreach (string name in names)
            {
                array.Add(name);
            }
            return array;
        }

        // What the cloud sent: each reaches the listener from Service().
        private void Receive(JsonObject e)
        {
            switch ((string)e["type"])
            {
                case "connected":
                    incoming.Enqueue(() =>
                    {
                        if (state != ChatState.ConnectingToFrontEnd)
                        {
                            return;
                        }
                        state = ChatState.ConnectedToFrontEnd;
                        listener.OnChatStateChange(state);
                        listener.OnConnected();
                    });
                    break;
                case "disconnected":
                    ReceiveDisconnect();
                    break;
                case "subscribed":
                    string[] subscribed = Strings(e["channels"]);
                    bool[] results = ((JsonArray)e["results"]).Select(r => (bool)r).ToArray();
                    incoming.Enqueue(() => listener.OnSubscribed(subscribed, results));
                    break;
                case "unsubscribed":
                    string[] unsubscribed = Strings(e["channels"]);
                    incoming.Enqueue(() => listener.OnUnsubscribed(unsubscribed));
                    break;
                case "messages":
                    string channelName = (string)e["channel"];
                    string[] senders = Strings(e["senders"]);
                    object[] messages = Strings(e["messages"]);
                    incoming.Enqueue(() => listener.OnGetMessages(channelName, senders, messages));
                    break;
                case "private":
                    string sender = (string)e["sender"], privateMessage = (string)e["message"], privateChannel = (string)e["channel"];
                    incoming.Enqueue(() => listener.OnPrivateMessage(sender, privateMessage, privateChannel));
                    break;
                case "status":
                    string user = (string)e["user"];
                    int status = (int)e["status"];
                    // This stub always reports no status message (gotMessage false, message null);
                    // the SDK passes along any message the friend set with its status.
                    incoming.Enqueue(() => listener.OnStatusUpdate(user, status, false, null));
                    break;
                case "error":
                    string error = (string)e["message"];
                    incoming.Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, error));
                    break;
            }
        }

        // The connection is over: OnDisconnected follows from Service().
        private void ReceiveDisconnect()
        {
            connection = null;
            state = ChatState.Disconnecting;
            incoming.Enqueue(() =>
            {
                if (state == ChatState.Disconnecting)
                {
                    state = ChatState.Disconnected;
                }
                listener.OnChatStateChange(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        private static string[] Strings(JsonNode array)
        {
            return ((JsonArray)array).Select(n => (string)n).ToArray();
        }
    }
}
