// Stand-in for the Photon Chat cloud server (not rebuilt): the one place that holds the connected users, their
// statuses, friends and subscriptions, and the public channels with their message history. It is kept in this
// process for now, so that the ChatClients of one process meet; what it sends a client waits in that client's queue
// until the client's Service().
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    internal static class ChatServer
    {
        // A connected user: the client, the status friends see, whose statuses it follows, the channels it hears.
        private class Connection
        {
            public ChatClient client;
            public int status;
            public readonly HashSet<string> friends = new HashSet<string>();
            public readonly HashSet<string> channels = new HashSet<string>();
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<string, Connection> users = new Dictionary<string, Connection>();
        private static readonly Dictionary<string, ChatChannel> channels = new Dictionary<string, ChatChannel>();

        // A user who connects again drops the older connection. Friends see the user online.
        public static void Connect(ChatClient client)
        {
            lock (sync)
            {
                Connection old;
                if (users.TryGetValue(client.UserId, out old))
                {
                    users.Remove(client.UserId);
                    old.client.ReceiveDisconnect();
                }
                users[client.UserId] = new Connection { client = client, status = ChatUserStatus.Online };
                client.ReceiveConnected();
                SendStatusToFollowers(client.UserId, ChatUserStatus.Online);
            }
        }

        // The user leaves its channels; friends see it offline.
        public static void Disconnect(ChatClient client)
        {
            lock (sync)
            {
                if (Find(client) == null)
                {
                    return;
                }
                users.Remove(client.UserId);
                SendStatusToFollowers(client.UserId, ChatUserStatus.Offline);
            }
        }

        // Joins the channels (made when new), answers with the results, then sends each channel's last messages:
        // messagesFromHistory of them, all for -1, none for 0.
        public static void Subscribe(ChatClient client, string[] channelNames, int messagesFromHistory)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null)
                {
                    return;
                }
                bool[] results = new bool[channelNames.Length];
                for (int i = 0; i < channelNames.Length; i++)
                {
                    if (!channels.ContainsKey(channelNames[i]))
                    {
                        channels[channelNames[i]] = new ChatChannel(channelNames[i]);
                    }
                    connection.channels.Add(channelNames[i]);
                    results[i] = true;
                }
                client.ReceiveSubscribed(channelNames, results);
                if (messagesFromHistory == 0)
                {
                    return;
                }
                for (int i = 0; i < channelNames.Length; i++)
                {
                    ChatChannel channel = channels[channelNames[i]];
                    int count = channel.Messages.Count;
                    if (messagesFromHistory > 0 && messagesFromHistory < count)
                    {
                        count = messagesFromHistory;
                    }
                    if (count > 0)
                    {
                        int first = channel.Messages.Count - count;
                        client.ReceiveMessages(channel.Name, channel.Senders.GetRange(first, count).ToArray(),
                            channel.Messages.GetRange(first, count).ToArray());
                    }
                }
            }
        }

        public static void Unsubscribe(ChatClient client, string[] channelNames)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null)
                {
                    return;
                }
                for (int i = 0; i < channelNames.Length; i++)
                {
                    connection.channels.Remove(channelNames[i]);
                }
                client.ReceiveUnsubscribed(channelNames);
            }
        }

        // Adds the message to the channel's history and sends it to everyone subscribed, the sender too.
        // Only a subscriber may publish: otherwise the answer is false.
        public static bool Publish(ChatClient client, string channelName, object message)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null || !connection.channels.Contains(channelName))
                {
                    return false;
                }
                ChatChannel channel = channels[channelName];
                channel.Add(client.UserId, message);
                foreach (Connection user in users.Values)
                {
                    if (user.channels.Contains(channelName))
                    {
                        user.client.ReceiveMessages(channelName, new string[] { client.UserId }, new object[] { message });
                    }
                }
                return true;
            }
        }

        // Sends the message to the target user if connected, and a copy back to the sender.
        public static void SendPrivateMessage(ChatClient client, string target, object message)
        {
            lock (sync)
            {
                if (Find(client) == null)
                {
                    return;
                }
                Connection receiver;
                if (target != client.UserId && users.TryGetValue(target, out receiver))
                {
                    receiver.client.ReceivePrivateMessage(client.UserId, message, client.UserId);
                }
                client.ReceivePrivateMessage(client.UserId, message, target);
            }
        }

        // Follows the friends' statuses, and answers with the status of each friend who is connected.
        public static void AddFriends(ChatClient client, string[] friends)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null)
                {
                    return;
                }
                for (int i = 0; i < friends.Length; i++)
                {
                    connection.friends.Add(friends[i]);
                    Connection friend;
                    if (users.TryGetValue(friends[i], out friend))
                    {
                        client.ReceiveStatus(friends[i], friend.status);
                    }
                }
            }
        }

        public static void RemoveFriends(ChatClient client, string[] friends)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null)
                {
                    return;
                }
                for (int i = 0; i < friends.Length; i++)
                {
                    connection.friends.Remove(friends[i]);
                }
            }
        }

        public static void SetOnlineStatus(ChatClient client, int status)
        {
            lock (sync)
            {
                Connection connection = Find(client);
                if (connection == null)
                {
                    return;
                }
                connection.status = status;
                SendStatusToFollowers(client.UserId, status);
            }
        }

        // The client's connection, or null when it is not (or no longer) the connected one of its user.
        private static Connection Find(ChatClient client)
        {
            Connection connection;
            if (users.TryGetValue(client.UserId, out connection) && connection.client == client)
            {
                return connection;
            }
            return null;
        }

        private static void SendStatusToFollowers(string userId, int status)
        {
            foreach (Connection user in users.Values)
            {
                if (user.friends.Contains(userId))
                {
                    user.client.ReceiveStatus(userId, status);
                }
            }
        }
    }
}
