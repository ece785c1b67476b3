// Stand-in for the Photon Chat cloud (not rebuilt), kept by the game server stand-in so that two running copies of the
// game talk: the connected users, their statuses and the friends whose statuses they follow, the public channels with
// their subscribers and last messages, and private messages. The Photon Chat stand-in (stubs/Plugins/PhotonChat) sends
// each operation here and collects what the cloud sends it with Service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Every request but Connect names its connection. What a client is sent (connected, disconnected, subscribed,
    /// unsubscribed, messages, private, status, error) waits in its connection's inbox until its Service request.
    /// As in Photon Chat, a channel keeps up to HistoryLimit messages while it has subscribers and is gone, with its
    /// messages, once the last one leaves; a message published with "webhook" is also passed on to the game's own
    /// channel history (ChatChannels), as Photon Chat's webhooks pass it on to the game's web service.
    /// </summary>
    public sealed class PhotonChat
    {
        // Photon Chat's ChatUserStatus.
        public const int Offline = 0;
        public const int Online = 2;

        /// <summary>The most messages a channel keeps, and gives a subscriber who asks for all (-1).</summary>
        public const int HistoryLimit = 100;

        sealed class Connection
        {
            public string id, userId;
            public int status = Online;
            public bool closed;
            public readonly HashSet<string> friends = new HashSet<string>();
            public readonly HashSet<string> channels = new HashSet<string>();
            public readonly JsonArray inbox = new JsonArray();
        }

        sealed class Channel
        {
            public readonly List<(string sender, string message)> messages = new List<(string, string)>();
        }

        readonly ChatChannels webhook;
        readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        readonly Dictionary<string, Connection> users = new Dictionary<string, Connection>();
        readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

        public PhotonChat(ChatChannels webhook)
        {
            this.webhook = webhook;
        }

        /// <summary>The users connected now.</summary>
        public IEnumerable<string> Users => users.Keys.ToList();

        /// <summary>The public channels that exist now (they have subscribers).</summary>
        public IEnumerable<string> Channels => channels.Keys.ToList();

        /// <summary>{userId} → {status, connection}. A user who connects again drops the older connection; those who
        /// follow the user see it online.</summary>
        public JsonObject Connect(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            if (userId.Length == 0)
            {
                return Json.Rejected("no UserId specified in authentication values");
            }
            Connection old;
            if (users.TryGetValue(userId, out old))
            {
                Close(old, false);
            }
            var connection = new Connection { id = Guid.NewGuid().ToString("N"), userId = userId };
            connections[connection.id] = connection;
            users[userId] = connection;
            Send(connection, new JsonObject { ["type"] = "connected" });
            SendStatus(userId, Online);

            JsonObject answer = Json.Ok();
            answer["connection"] = connection.id;
            return answer;
        }

        /// <summary>{connection} → {status}: the user leaves its channels and those who follow it see it offline.</summary>
        public JsonObject Disconnect(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection != null)
            {
                Close(connection, true);
                connections.Remove(connection.id);
            }
            return Json.Ok();
        }

        /// <summary>{connection} → {status, events}: what the cloud sent the connection since the last call, oldest
        /// first. A connection the cloud no longer knows is told it is disconnected.</summary>
        public JsonObject Service(JsonObject request)
        {
            Connection connection;
            var events = new JsonArray();
            if (!connections.TryGetValue(Json.Str(request, "connection"), out connection))
            {
                events.Add(new JsonObject { ["type"] = "disconnected" });
            }
            else
            {
                foreach (JsonNode e in connection.inbox.ToList())
                {
                    connection.inbox.Remove(e);
                    events.Add(e);
                }
                if (connection.closed)
                {
                    connections.Remove(connection.id);
                }
            }
            JsonObject answer = Json.Ok();
            answer["events"] = events;
            return answer;
        }

        /// <summary>{connection, channels, history} → {status}: joins the channels (made when new) and is sent the
        /// results, then each channel's last messages: history of them, up to HistoryLimit for -1, none for 0.</summary>
        public JsonObject Subscribe(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            List<string> names = Names(request, "channels");
            int history = Json.Int(request, "history");
            var results = new JsonArray();
            foreach (string name in names)
            {
                if (!channels.ContainsKey(name))
                {
                    channels[name] = new Channel();
                }
                connection.channels.Add(name);
                results.Add(true);
            }
            Send(connection, new JsonObject { ["type"] = "subscribed", ["channels"] = Array(names), ["results"] = results });
            foreach (string name in names)
            {
                List<(string sender, string message)> messages = channels[name].messages;
                int count = history < 0 ? messages.Count : Math.Min(history, messages.Count);
                if (count > 0)
                {
                    SendMessages(connection, name, messages.Skip(messages.Count - count).ToList());
                }
            }
            return Json.Ok();
        }

        /// <summary>{connection, channels} → {status}: leaves the channels and is sent that it did.</summary>
        public JsonObject Unsubscribe(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            List<string> names = Names(request, "channels");
            foreach (string name in names)
            {
                Leave(connection, name);
            }
            Send(connection, new JsonObject { ["type"] = "unsubscribed", ["channels"] = Array(names) });
            return Json.Ok();
        }

        /// <summary>{connection, channel, message, webhook} → {status}: the message joins the channel's history and
        /// goes to every subscriber, the sender too. Only a subscriber may publish.</summary>
        public JsonObject Publish(JsonObject request)
        {
            Connection connection = Open(request);
            string name = Json.Str(request, "channel");
            if (connection == null || !connection.channels.Contains(name))
            {
                if (connection != null)
                {
                    Send(connection, new JsonObject { ["type"] = "error", ["message"] = "Chat Operation PublishMessage failed: not subscribed to channel " + name + "." });
                }
                return Json.Rejected("not subscribed to channel " + name);
            }
            string message = Json.Str(request, "message");
            List<(string sender, string message)> messages = channels[name].messages;
            messages.Add((connection.userId, message));
            if (messages.Count > HistoryLimit)
            {
                messages.RemoveAt(0);
            }
            foreach (Connection user in users.Values.Where(u => u.channels.Contains(name)))
            {
                SendMessages(user, name, new List<(string, string)> { (connection.userId, message) });
            }
            if (Json.Bool(request, "webhook"))
            {
                webhook.Add(new JsonObject { ["channel"] = name, ["Sender"] = connection.userId, ["Message"] = message });
            }
            return Json.Ok();
        }

        /// <summary>{connection, target, message} → {status}: the message goes to the target user if connected, and a
        /// copy back to the sender; each sees it in the private channel "me:other user".</summary>
        public JsonObject SendPrivate(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            string target = Json.Str(request, "target");
            string message = Json.Str(request, "message");
            Connection receiver;
            if (target != connection.userId && users.TryGetValue(target, out receiver))
            {
                Send(receiver, Private(connection.userId, message, receiver.userId + ":" + connection.userId));
            }
            Send(connection, Private(connection.userId, message, connection.userId + ":" + target));
            return Json.Ok();
        }

        /// <summary>{connection, friends} → {status}: follows the friends' statuses, and is sent the status of each who
        /// is connected.</summary>
        public JsonObject AddFriends(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            foreach (string friend in Names(request, "friends"))
            {
                connection.friends.Add(friend);
                Connection online;
                if (users.TryGetValue(friend, out online))
                {
                    Send(connection, Status(friend, online.status));
                }
            }
            return Json.Ok();
        }

        /// <summary>{connection, friends} → {status}: no longer follows their statuses.</summary>
        public JsonObject RemoveFriends(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            foreach (string friend in Names(request, "friends"))
            {
                connection.friends.Remove(friend);
            }
            return Json.Ok();
        }

        /// <summary>{connection, status} → {status}: those who follow the user see its new status.</summary>
        public JsonObject SetStatus(JsonObject request)
        {
            Connection connection = Open(request);
            if (connection == null)
            {
                return Json.Rejected("not connected");
            }
            connection.status = Json.Int(request, "status");
            SendStatus(connection.userId, connection.status);
            return Json.Ok();
        }

        // The request's connection, while it is its user's connected one.
        Connection Open(JsonObject request)
        {
            Connection connection;
            if (connections.TryGetValue(Json.Str(request, "connection"), out connection) && !connection.closed)
            {
                return connection;
            }
            return null;
        }

        // The connection leaves its channels and its user goes offline; one dropped for a newer one is told so.
        void Close(Connection connection, bool byClient)
        {
            connection.closed = true;
            foreach (string name in connection.channels.ToList())
            {
                Leave(connection, name);
            }
            users.Remove(connection.userId);
            if (!byClient)
            {
                Send(connection, new JsonObject { ["type"] = "disconnected" });
            }
            SendStatus(connection.userId, Offline);
        }

        void Leave(Connection connection, string name)
        {
            connection.channels.Remove(name);
            if (!users.Values.Any(u => u != connection && u.channels.Contains(name)))
            {
                channels.Remove(name);
            }
        }

        void SendStatus(string userId, int status)
        {
            foreach (Connection user in users.Values.Where(u => u.friends.Contains(userId)))
            {
                Send(user, Status(userId, status));
            }
        }

        static void SendMessages(Connection connection, string channel, List<(string sender, string message)> messages)
        {
            Send(connection, new JsonObject
            {
                ["type"] = "messages",
                ["channel"] = channel,
                ["senders"] = Array(messages.Select(m => m.sender)),
                ["messages"] = Array(messages.Select(m => m.message)),
            });
        }

        static JsonObject Private(string sender, string message, string channel)
        {
            return new JsonObject { ["type"] = "private", ["sender"] = sender, ["message"] = message, ["channel"] = channel };
        }

        static JsonObject Status(string user, int status)
        {
            return new JsonObject { ["type"] = "status", ["user"] = user, ["status"] = status };
        }

        static void Send(Connection connection, JsonObject e)
        {
            connection.inbox.Add(e);
        }

        static List<string> Names(JsonObject request, string key)
        {
            var names = new List<string>();
            var array = request[key] as JsonArray;
            if (array != null)
            {
                foreach (JsonNode node in array)
                {
                    string name = node == null ? string.Empty : node.GetValue<string>();
                    if (name.Length > 0)
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }

        static JsonArray Array(IEnumerable<string> values)
        {
            var array = new JsonArray();
            foreach (string value in values)
            {
                array.Add(value);
            }
            return array;
        }
    }
}
