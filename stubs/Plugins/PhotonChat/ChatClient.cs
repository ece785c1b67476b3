// Stand-in for Photon Chat's ChatClient (ExitGames.Client.Photon.Chat): called members only. Operations go to the
// chat server (ChatServer); what the server sends back waits in a queue and reaches the listener from Service(),
// as the SDK dispatches incoming events.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        private readonly IChatClientListener listener;
        private readonly Queue<Action> incoming = new Queue<Action>();
        private ChatState state = ChatState.Uninitialized;

        internal string UserId { get; private set; }

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        private bool CanChat
        {
            get { return state == ChatState.ConnectedToFrontEnd; }
        }

        // Connects as authValues.UserId; OnConnected follows from Service().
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
            state = ChatState.ConnectingToFrontEnd;
            ChatServer.Connect(this);
            return true;
        }

        // Delivers to the listener what the server sent since the last call.
        public void Service()
        {
            int count;
            lock (incoming)
            {
                count = incoming.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action dispatch;
                lock (incoming)
                {
                    dispatch = incoming.Dequeue();
                }
                dispatch();
            }
        }

        // Leaves the server; OnDisconnected follows from Service().
        public void Disconnect()
        {
            if (state != ChatState.ConnectingToFrontEnd && state != ChatState.ConnectedToFrontEnd)
            {
                return;
            }
            ChatServer.Disconnect(this);
            ReceiveDisconnect();
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CheckCanChat("Subscribe") || channels == null || channels.Length == 0)
            {
                return false;
            }
            ChatServer.Subscribe(this, channels, messagesFromHistory);
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CheckCanChat("Unsubscribe") || channels == null || channels.Length == 0)
            {
                return false;
            }
            ChatServer.Unsubscribe(this, channels);
            return true;
        }

        // Publishes into a channel this client subscribed to. forwardAsWebhook asks the server to pass the message on
        // to the game's web service; this in-process server has none to pass it to.
        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
        {
            if (string.IsNullOrEmpty(channelName) || message == null || !CheckCanChat("PublishMessage"))
            {
                return false;
            }
            if (!ChatServer.Publish(this, channelName, message))
            {
                ReceiveError("Chat Operation PublishMessage failed: not subscribed to channel " + channelName + ".");
            }
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (string.IsNullOrEmpty(target) || message == null || !CheckCanChat("SendPrivateMessage"))
            {
                return false;
            }
            ChatServer.SendPrivateMessage(this, target, message);
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!CheckCanChat("AddFriends") || friends == null || friends.Length == 0)
            {
                return false;
            }
            ChatServer.AddFriends(this, friends);
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!CheckCanChat("RemoveFriends") || friends == null || friends.Length == 0)
            {
                return false;
            }
            ChatServer.RemoveFriends(this, friends);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            if (!CheckCanChat("SetOnlineStatus"))
            {
                return false;
            }
            ChatServer.SetOnlineStatus(this, status);
            return true;
        }

        private bool CheckCanChat(string operation)
        {
            if (!CanChat)
            {
                listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to front end server.");
            }
            return CanChat;
        }

        private void Enqueue(Action dispatch)
        {
            lock (incoming)
            {
                incoming.Enqueue(dispatch);
            }
        }

        // What the server sends: each reaches the listener from Service().

        internal void ReceiveConnected()
        {
            Enqueue(() =>
            {
                if (state != ChatState.ConnectingToFrontEnd)
                {
                    return;
                }
                state = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(state);
                listener.OnConnected();
            });
        }

        internal void ReceiveDisconnect()
        {
            state = ChatState.Disconnecting;
            Enqueue(() =>
            {
                if (state == ChatState.Disconnecting)
                {
                    state = ChatState.Disconnected;
                }
                listener.OnChatStateChange(ChatState.Disconnected);
                listener.OnDisconnected();
            });
        }

        internal void ReceiveSubscribed(string[] channels, bool[] results)
        {
            Enqueue(() => listener.OnSubscribed(channels, results));
        }

        internal void ReceiveUnsubscribed(string[] channels)
        {
            Enqueue(() => listener.OnUnsubscribed(channels));
        }

        internal void ReceiveMessages(string channelName, string[] senders, object[] messages)
        {
            Enqueue(() => listener.OnGetMessages(channelName, senders, messages));
        }

        // A private message between this user and the other; its channel is named "this user:other user", as in the SDK.
        internal void ReceivePrivateMessage(string sender, object message, string otherUser)
        {
            string channelName = UserId + ":" + otherUser;
            Enqueue(() => listener.OnPrivateMessage(sender, message, channelName));
        }

        internal void ReceiveStatus(string user, int status)
        {
            Enqueue(() => listener.OnStatusUpdate(user, status, false, null));
        }

        private void ReceiveError(string message)
        {
            Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, message));
        }
    }
}
