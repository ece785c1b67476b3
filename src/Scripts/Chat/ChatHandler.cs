/*
 * Manages one chat session on the Photon Chat client and feeds channel messages, friend requests
 * and friend status changes to UI delegates. QuickConnect checks the network and the player name,
 * then calls Connect, which builds the default channel list and creates a fresh ChatClient. The
 * client then calls back into the listener methods here: OnConnected restores the saved friend
 * list and fires the stored success callback, and OnGetMessages and OnPrivateMessage route
 * incoming traffic. OnSubscribed fetches stored history through a separate request, once per
 * channel until that channel is recorded as loaded, and puts it in front of live messages.
 * Incoming events are only dispatched while ChatClient.Service is called, which Update does every
 * frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Localization;
using System.Linq;
using ExitGames.Client.Photon.Chat;

public class ChatHandler : MonoBehaviour, IChatClientListener
{
    /// <summary>
    /// Upper bound checked in AddFriend, which rejects only when the list already holds more than
    /// this: a list of 50 still accepts a friend and grows to 51, and then the next add is
    /// rejected.
    /// </summary>
    public const int MAX_FRIEND_PERMISION = 50;
    public ChatClient chatClient;
    /// <summary>
    /// Backing field for Instance. Awake overwrites it with whichever ChatHandler wakes, so the
    /// most recently awakened component wins.
    /// </summary>
    private static ChatHandler mInstance = null;
    /// <summary>
    /// Built by ConvertToChannelData in Connect. Index 0 is the World channel and index 1, when
    /// present, is the Clan channel, which is left null if no clan id was saved.
    /// </summary>
    private ChannelData[] mChannelsToJoinOnConnect;
    /// <summary>
    /// Stored by Connect and invoked only from OnConnected, always with true.
    /// </summary>
    private System.Action<bool> mConnectSuccessCallback;
    private ChatUserData myInfo;
    /// <summary>
    /// Number of past messages requested from the chat server on each Subscribe call.
    /// </summary>
    private int mHistoryLengthToFetch = 30;
    /// <summary>
    /// In-memory friend list. OnConnected replaces it with the saved copy, and each add or remove
    /// writes it back to PlayerPrefs.
    /// </summary>
    private FriendListData mFriendListData = new FriendListData();

    public string facebookId { get; set; }
    //CALLBACK EVENT
    public OnFriendStatusUpdate FriendStatusUpdateDelegate;
    public OnFriendRequestEvent FriendRequestDelegate;
    public OnGetMessages PublishMessagesDelegate;
    public OnGetPrivateMessages PrivateMessagesDelegate;
    //DATA WAITING FOR REQUEST
    public List<ChatUserData> waitingRequestList = new List<ChatUserData>();
    /// <summary>
    /// Private channels keyed by channel name. Each name can be added only once until it is
    /// removed, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<string, ChannelData> connectedPrivateChannels = new Dictionary<string, ChannelData>();
    /// <summary>
    /// Set by SubscribeChannel and invoked at the end of every OnSubscribed. It is never cleared,
    /// so later subscriptions also trigger it.
    /// </summary>
    private System.Action<ChannelData[]> OnSubscribedPrivateChannel;
    private bool isConnected;
    private string myClanName;
    /// <summary>
    /// Set by Disconnected so the next OnDisconnected skips the reconnect prompt. OnDisconnected
    /// resets it.
    /// </summary>
    private bool forceDisconnect;
    private ChannelData clanChannelInfo;
    public bool IsConnected { get { return isConnected; } }
    /// <summary>
    /// Lazy singleton: returns a ChatHandler already in the scene, or creates a GameObject that
    /// survives scene loads and adds one to it.
    /// </summary>
    public static ChatHandler Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<ChatHandler>();
                if (mInstance == null)
                {
                    GameObject container = new GameObject("[ChatMananger]");
                    DontDestroyOnLoad(container);
                    mInstance = container.AddComponent<ChatHandler>();
                }
            }
            return mInstance;
        }
    }
    /// <summary>
    /// Clan sender and message lists, kept in parallel so users[i] sent msg[i]. The World and
    /// Private pairs below follow the same rule.
    /// </summary>
    public List<ChatUserData> users = new List<ChatUserData>();
    public List<MessageData> msg = new List<MessageData>();
    public List<ChatUserData> usersWorld = new List<ChatUserData>();
    public List<MessageData> msgWorld = new List<MessageData>();
    public List<ChatUserData> usersPrivate = new List<ChatUserData>();
    public List<MessageData> msgPrivate = new List<MessageData>();
    /// <summary>
    /// Clan history gate. While it is true, OnGetMessages collects clan messages without publishing
    /// them, so the history loaded in OnSubscribed can be put in front first.
    /// </summary>
    private bool firtTimeInit = true;
    private bool firtTimeInitWorld = true;
    /// <summary>
    /// Full channel strings last seen for World and Clan in OnGetMessages. A failed history load
    /// republishes clan messages only when both are known.
    /// </summary>
    private string nameWorld = "";
    private string nameClan = "";

    /// <summary>
    /// Makes this component the singleton even if Instance had already found or created another
    /// one.
    /// </summary>
    void Awake()
    {
        mInstance = this;
    }
    /// <summary>
    /// The clan name is read first because GetDefaultChannelToJoin uses it to decide whether a Clan
    /// channel is included. The method stops with callback(false) when offline, or when a player
    /// not logged into Facebook has no saved name.
    /// </summary>
    public void QuickConnect(bool reloadHistory = false, Action<bool> callback = null)
    {
        myClanName = GetMyClanName();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.
                GetLocalizedValue(LocalizationKey.msg_check_internet), null, null);
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        string myNameUser = PlayerPrefs.GetString("NameUser", string.Empty);
        if (!SingletonGame<FBManager>.Instance.isLogin)
        {
            // A saved name of "NoName" counts the same as no name: the name prompt is shown and
            // the connection is not attempted.
            if (string.IsNullOrEmpty(myNameUser) || myNameUser.Equals("NoName"))
            {
                SingletonPopup<UIInputName>.Instance.Show(false);
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
        }
        ShowLoading();
        // GAMESTATE.user_id is passed as the facebookId argument. The chat panel opens only on
        // success; on failure a disconnect popup is shown instead.
        Connect(myNameUser, GAMESTATE.user_id, GetDefaultChannelToJoin(), reloadHistory, (sucess) =>
        {
            HideLoading();
            if (sucess)
            {
                if (callback != null)
                {
                    callback(true);
                }
                ChatPanelManager.Instance.Show();
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
                SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.
                    GetLocalizedValue(LocalizationKey.popup_disconnected), null, () => { });
            }
        });
    }
    /// <summary>
    /// Reconnects only when not connected or when reloadHistory is true, and otherwise just reports
    /// success. A reconnect clears the loaded-history set and the gate flags so OnSubscribed
    /// fetches history again, and then creates a new ChatClient that authenticates with the user's
    /// sender id. defaultChannelToJoins must be non-null here, because ConvertToChannelData reads
    /// its Length. The result arrives later through OnConnected.
    /// </summary>
    public void Connect(string userName, string facebookId = null,
        string[] defaultChannelToJoins = null, bool reloadHistory = false, System.Action<bool> connectSuccessCallback = null)
    {
        if (!isConnected || reloadHistory)
        {
            GAMESTATE.firstTimeInitChat.Clear();
            firtTimeInit = true;
            firtTimeInitWorld = true;
            myInfo = ChatUserData.Create(userName);
            this.facebookId = facebookId;
            myInfo.fbId = facebookId;
            Debug.LogError("facebookId = " + facebookId);
            mChannelsToJoinOnConnect = ConvertToChannelData(defaultChannelToJoins);
            mConnectSuccessCallback = connectSuccessCallback;
            chatClient = new ChatClient(this);
            chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, "1.0",
                new AuthenticationValues(myInfo.SenderID));
        }
        else if (connectSuccessCallback != null)
        {
            connectSuccessCallback(true);
        }
    }

    /// <summary>
    /// Called by the chat client once the connection is up. Any earlier KeepConnection repeat is
    /// cancelled before a new one starts, so only one 10-second repeat runs. Each saved friend is
    /// registered with the server one at a time before the status is set to Online.
    /// </summary>
    public void OnConnected()
    {
        HideLoading();
        CancelInvoke("KeepConnection");
        isConnected = true;
        LoadLocalFriendListData();
        for (int i = 0; i < mFriendListData.friendsList.Count; i++)
        {
            chatClient.AddFriends(new string[] { mFriendListData.friendsList[i].SenderID });
        }
        chatClient.SetOnlineStatus(ChatUserStatus.Online);
        if (mConnectSuccessCallback != null)
        {
            mConnectSuccessCallback(true);
        }
        InvokeRepeating("KeepConnection", 0, 10.0F);
    }

    /// <summary>
    /// Extra Service call every 10 seconds, scheduled by OnConnected, on top of the per-frame call
    /// in Update.
    /// </summary>
    public void KeepConnection()
    {
        chatClient.Service();
    }

    /// <summary>
    /// Subscribes to every default channel and fetches mHistoryLengthToFetch past messages. Nothing
    /// happens when no defaults are set. Each element must be non-null, because ToChannelInfo is
    /// called on it.
    /// </summary>
    public void SubcribleDefautChannel()
    {
        if (mChannelsToJoinOnConnect != null && mChannelsToJoinOnConnect.Length > 0)
        {
            var channels = new string[mChannelsToJoinOnConnect.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = mChannelsToJoinOnConnect[i].ToChannelInfo();
            }
            chatClient.Subscribe(channels, mHistoryLengthToFetch);
        }
    }
    /// <summary>
    /// Mirror of SubcribleDefautChannel, with the same rule that every element must be non-null.
    /// </summary>
    public void UnsubscribeDefaultChannels()
    {
        if (mChannelsToJoinOnConnect != null && mChannelsToJoinOnConnect.Length > 0)
        {
            var channels = new string[mChannelsToJoinOnConnect.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = mChannelsToJoinOnConnect[i].ToChannelInfo();
            }
            chatClient.Unsubscribe(channels);
        }
    }

    /// <summary>
    /// After an unexpected drop in the chat scene or home, offers a reconnect that reloads history
    /// through QuickConnect(true), or hides the chat panel. Drops started by Disconnected skip the
    /// prompt.
    /// </summary>
    public void OnDisconnected()
    {
        CancelInvoke("KeepConnection");
        isConnected = false;
        HideLoading();
        if (!forceDisconnect)
        {
            if (ItemManager.isChatScene || ItemManager.isHome)
            {
                SingletonPopup<DialogConfirm>.Instance.Show(TSingleton<LocalizationManager>.Instance.
                    GetLocalizedValue(LocalizationKey.text_disconnect_chat_msg), () =>
                    {
                        QuickConnect(true);
                    }, () =>
                    {
                        ChatPanelManager.Instance.OnHideClick();
                    });
            }
        }
        forceDisconnect = false;
    }
    /// <summary>
    /// World always comes first, and Clan is added second only when a clan name is saved.
    /// ConvertToChannelData and ClanChannelInfo both rely on this order.
    /// </summary>
    private string[] GetDefaultChannelToJoin()
    {
        if (!string.IsNullOrEmpty(myClanName))
        {
            return new string[] { ChannelType.World.ToString(), ChannelType.Clan.ToString() };
        }
        return new string[] { ChannelType.World.ToString() };
    }
    public void SetPlayingStatus()
    {
        chatClient.SetOnlineStatus(ChatUserStatus.Playing);
    }
    public void AddConnectedPrivateChannel(ChannelData channel)
    {
        connectedPrivateChannels.Add(channel.channelName, channel);
    }
    public void RemoveConnectedPrivateChannel(ChannelData channel)
    {
        connectedPrivateChannels.Remove(channel.channelName);
    }
    public bool IsItMe(ChatUserData user)
    {
        return myInfo.IsSameUser(user);
    }
    /// <summary>
    /// Replaces any earlier subscription callback. The channel is recorded as connected right away,
    /// before the server confirms it through OnSubscribed.
    /// </summary>
    public void SubscribeChannel(ChannelData channelData, Action<ChannelData[]> callback)
    {
        OnSubscribedPrivateChannel = callback;
        chatClient.Subscribe(new string[] { channelData.ToChannelInfo() }, mHistoryLengthToFetch);
        AddConnectedPrivateChannel(channelData);
    }

    public void UnSubscribeChannel(ChannelData channelData)
    {
        chatClient.Unsubscribe(new string[] { channelData.ToChannelInfo() });
        RemoveConnectedPrivateChannel(channelData);
    }
    /// <summary>
    /// Does nothing for a non-friend. Otherwise it also drops any pending request from that user,
    /// removes only the first matching entry and saves the list.
    /// </summary>
    public void RemoveFriend(ChatUserData user)
    {
        if (IsFriend(user))
        {
            chatClient.RemoveFriends(new string[] { user.SenderID });
            CheckRemoveWaitingRequestFriend(user);
            for (int i = 0; i < mFriendListData.friendsList.Count; i++)
            {
                if (mFriendListData.friendsList[i].IsSameUser(user))
                {
                    mFriendListData.friendsList.RemoveAt(i);
                    break;
                }
            }
            SaveLocalFriendList(mFriendListData);
        }
    }
    private void CheckRemoveWaitingRequestFriend(ChatUserData user)
    {
        for (int i = 0; i < waitingRequestList.Count; i++)
        {
            if (waitingRequestList[i].IsSameUser(user))
            {
                waitingRequestList.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// Only removes the pending request; it does not add the user to the friend list.
    /// </summary>
    public void AcceptFriend(ChatUserData user)
    {
        CheckRemoveWaitingRequestFriend(user);
    }
    public bool IsFriend(ChatUserData user)
    {
        for (int i = 0; i < mFriendListData.friendsList.Count; i++)
        {
            if (mFriendListData.friendsList[i].IsSameUser(user))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Replaces the first matching entry in memory only, so callers must save afterwards.
    /// </summary>
    public void UpdateFriendData(ChatUserData user)
    {
        for (int i = 0; i < mFriendListData.friendsList.Count; i++)
        {
            if (mFriendListData.friendsList[i].IsSameUser(user))
            {
                mFriendListData.friendsList[i] = user;
                break;
            }
        }
    }
    /// <summary>
    /// An existing friend is refreshed and saved only when the incoming data carries a Facebook id,
    /// and no callback is called in that branch. A new friend gets callback(true) before the server
    /// request and the local save.
    /// </summary>
    public void AddFriend(ChatUserData user, System.Action<bool, string> callback = null)
    {
        if (mFriendListData.friendsList.Count > MAX_FRIEND_PERMISION)
        {
            if (callback != null)
            {
                callback(false, "Reach max friend");
            }
            return;
        }
        if (IsFriend(user))
        {
            //If Local Data is not latest then update and save local data
            if (!string.IsNullOrEmpty(user.fbId))
            {
                UpdateFriendData(user);
                SaveLocalFriendList(mFriendListData);
            }
        }
        else
        {
            if (callback != null)
            {
                callback(true, string.Empty);
            }
            chatClient.AddFriends(new string[] { user.SenderID });
            CheckRemoveWaitingRequestFriend(user);
            mFriendListData.friendsList.Add(user);
            SaveLocalFriendList(mFriendListData);
        }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers affect the stored friend data.
    /// </summary>
    public List<ChatUserData> FriendList
    {
        get
        {
            return mFriendListData.friendsList;
        }
    }

    public void OnChatStateChange(ChatState state)
    {
        // use OnConnected() and OnDisconnected()
    }

    /// <summary>
    /// Index 1 is the clan slot, given the order set by GetDefaultChannelToJoin. The result is null
    /// when only World was joined or when no clan id was saved.
    /// </summary>
    public ChannelData ClanChannelInfo
    {
        get
        {
            if (mChannelsToJoinOnConnect != null && mChannelsToJoinOnConnect.Length > 1)
            {
                return mChannelsToJoinOnConnect[1];
            }
            return null;
        }
    }
    /// <summary>
    /// Stamps the player's Facebook id into the message when one is known. The Clan and other
    /// branches differ only in the last PublishMessage argument, which is true for Clan.
    /// </summary>
    public void SendPublishMessage(ChannelData channelIfo, MessageData content)
    {
        if (!string.IsNullOrEmpty(facebookId))
        {
            content.fbId = facebookId;
        }
        if (channelIfo.channelName.Equals(ChannelType.Clan.ToString()))
        {   
            Debug.Log(channelIfo.channelName);
            chatClient.PublishMessage(channelIfo.ToChannelInfo(), content.ToMessage(), true);
        }   
        else
        {
            Debug.Log(channelIfo.channelName);
            chatClient.PublishMessage(channelIfo.ToChannelInfo(), content.ToMessage(), false);
        }
    }

    /// <summary>
    /// Ignored entirely when no PublishMessagesDelegate is set. Each sender and message pair is
    /// appended to the list pair for its channel type, and the whole accumulated lists are passed
    /// to the delegate by ref. Every messages[i] must be a string.
    /// </summary>
    public void OnGetMessages(string channelInfo, string[] senders, object[] messages)
    {
        if (this.PublishMessagesDelegate != null)
        {
            Debug.Log("OnGetMessage" + channelInfo + senders.Length);
            if (ChannelData.Parse(channelInfo).channelName.Equals(ChannelType.World.ToString()))
            {
                Debug.Log("OnGetMessage" + channelInfo + senders.Length);
                nameWorld = channelInfo;
                for (int i = 0; i < senders.Length; i++)
                {
                    usersWorld.Add(ChatUserData.Parse(senders[i]));
                    msgWorld.Add(MessageData.Parse((string)messages[i]));
                }
                PublishMessagesDelegate(ChannelData.Parse(channelInfo), ref usersWorld, ref msgWorld);
            }
            else if (ChannelData.Parse(channelInfo).channelName.Equals(ChannelType.Clan.ToString()))
            {
                Debug.Log("OnGetMessage" + channelInfo + senders.Length + firtTimeInit);
                nameClan = channelInfo;
                for (int i = 0; i < senders.Length; i++)
                {
                    users.Add(ChatUserData.Parse(senders[i]));
                    msg.Add(MessageData.Parse((string)messages[i]));
                }
                // Clan messages are published only after OnSubscribed has cleared the gate. Until
                // then they wait at the end of the lists, behind the history that will be inserted
                // in front of them.
                if (!firtTimeInit)
                    PublishMessagesDelegate(ChannelData.Parse(channelInfo), ref users, ref msg);
                Debug.Log("OnGetMessage" + channelInfo + users.Count);
            }
            else if (ChannelData.Parse(channelInfo).channelName.Equals(ChannelType.Individual.ToString()))
            {
                Debug.Log("OnGetMessage" + channelInfo + senders.Length);
                for (int i = 0; i < senders.Length; i++)
                {
                    usersPrivate.Add(ChatUserData.Parse(senders[i]));
                    msgPrivate.Add(MessageData.Parse((string)messages[i]));
                }
                PublishMessagesDelegate(ChannelData.Parse(channelInfo), ref usersPrivate, ref msgPrivate);
                Debug.Log("OnGetMessage" + channelInfo + users.Count);
            }
            Debug.Log("OnGetMessage" + firtTimeInit);
        }
    }

    /// <summary>
    /// Requests stored history for each channel not yet recorded in GAMESTATE.firstTimeInitChat.
    /// The result arrives asynchronously in the callback below.
    /// </summary>
    public void OnSubscribed(string[] channels, bool[] results)
    {
        foreach (string channel in channels)
        {
            // One literal channel name is excluded from history loading, along with channels
            // already recorded as loaded.
            if (!GAMESTATE.firstTimeInitChat.Contains(channel) && !"ADIDIDIDC0World".Equals(channel))
            {
                Debug.Log("Load infor channel" + channel);
                DungRequestBehaviour.mLoadChannelHisTory.Request(channel, (List<ChannelMsg> history, string nameChannel) =>
                {
                    if (history != null && nameChannel != null)
                    {
                        int sizeHis = history.Count;
                        Debug.Log("Load infor channel" + history.Count + "=====" + nameChannel + firtTimeInit);
                        // Empty history: the channel is marked loaded and its gate flag cleared,
                        // without publishing anything.
                        if (sizeHis <= 0)
                        {
                            GAMESTATE.firstTimeInitChat.Add(nameChannel);
                            if (ChannelData.Parse(nameChannel).channelName.Equals(ChannelType.World.ToString()))
                            {
                                firtTimeInitWorld = false;
                            }
                            else if (ChannelData.Parse(nameChannel).channelName.Equals(ChannelType.Clan.ToString()))
                            {
                                firtTimeInit = false;
                            }
                            return;
                        }
                        Debug.Log("vào đây không" + ChannelData.Parse(nameChannel) + ChannelType.World.ToString());
                        if (ChannelData.Parse(nameChannel).channelName.Equals(ChannelType.World.ToString()))
                        {
                            // Walks the history backwards and inserts at index 0, so its order is
                            // kept ahead of live messages. For example, history [a,b,c] with list
                            // [x] becomes [c,x], then [b,c,x], then [a,b,c,x].
                            for (int i = sizeHis - 1; i >= 0; i--)
                            {
                                usersWorld.Insert(0, ChatUserData.Parse(history[i].Sender));
                                msgWorld.Insert(0, MessageData.Parse(history[i].Message));
                            }
                            Debug.Log("vào đây không" + usersWorld.Count);
                            PublishMessagesDelegate(ChannelData.Parse(nameChannel), ref usersWorld, ref msgWorld);
                            firtTimeInitWorld = false;
                        }
                        else if (ChannelData.Parse(nameChannel).channelName.Equals(ChannelType.Clan.ToString()))
                        {
                            for (int i = sizeHis - 1; i >= 0; i--)
                            {
                                users.Insert(0, ChatUserData.Parse(history[i].Sender));
                                msg.Insert(0, MessageData.Parse(history[i].Message));
                            }
                            Debug.Log("vào đây không" + users.Count);
                            PublishMessagesDelegate(ChannelData.Parse(nameChannel), ref users, ref msg);
                            firtTimeInit = false;
                        }
                        // Recorded as loaded so a later OnSubscribed skips the request until
                        // Connect clears the set. This also happens for non-World, non-Clan
                        // channels, whose history is not published.
                        GAMESTATE.firstTimeInitChat.Add(nameChannel);
                    }
                    else
                    {
                        Debug.Log("Có vào đây không");
                        // Failed load: the clan lists are republished only when both channel names
                        // have been seen, and the gate is cleared so live clan messages start
                        // publishing.
                        if (!string.IsNullOrEmpty(nameClan) && !string.IsNullOrEmpty(nameWorld))
                            PublishMessagesDelegate(ChannelData.Parse(nameClan), ref users, ref msg);
                        firtTimeInit = false;
                    }
                });
            }
        }
        // Once SubscribeChannel has set a callback, it receives every subscribed channel parsed as
        // ChannelData, whatever the per-channel results say.
        if (OnSubscribedPrivateChannel != null)
        {
            OnSubscribedPrivateChannel(ConvertToChatData(channels));
            firtTimeInit = false;
        }
    }
    public void OnUnsubscribed(string[] channels)
    {

    }
    public ChannelData[] DefaultChannelToJoint
    {
        get
        {
            return mChannelsToJoinOnConnect;
        }
    }
    /// <summary>
    /// True when the channel matches any default channel. mChannelsToJoinOnConnect must already
    /// have been built by Connect.
    /// </summary>
    public bool IsPublicChannel(ChannelData channelInfo)
    {
        for (int i = 0; i < mChannelsToJoinOnConnect.Length; i++)
        {
            if (channelInfo.IsSameChannel(mChannelsToJoinOnConnect[i]))
            {
                return true;
            }
        }
        return false;
    }
    public void SendChatMessage(ChannelData targetChannelData, MessageData content)
    {
        if (!string.IsNullOrEmpty(facebookId))
        {
            content.fbId = facebookId;
        }
        chatClient.SendPrivateMessage(targetChannelData.ToChannelInfo(), content.ToMessage());
    }
    public void SendPrivateMessage(ChannelData targetChannel, MessageData content)
    {
        if (!string.IsNullOrEmpty(facebookId))
        {
            content.fbId = facebookId;
        }
        chatClient.SendPrivateMessage(targetChannel.ToChannelInfo(), content.ToMessage());
    }
    /// <summary>
    /// A friend request is sent as a private message with the FriendRequest command, and the
    /// receiver handles it in OnPrivateMessage.
    /// </summary>
    public void SendFriendRequest(ChannelData targetChannel, string message)
    {
        MessageData messageData = new MessageData(MessageCmd.FriendRequest, message);
        if (!string.IsNullOrEmpty(facebookId))
        {
            messageData.fbId = facebookId;
        }
        chatClient.SendPrivateMessage(targetChannel.ToChannelInfo(), messageData.ToMessage());
    }
    public bool IsWaitingRequestAccept(ChatUserData user)
    {
        for (int i = 0; i < waitingRequestList.Count; i++)
        {
            if (waitingRequestList[i].IsSameUser(user))
            {
                return true;
            }
        }
        return false;
    }
    public void DenyFriendRequest(ChatUserData user)
    {
        CheckRemoveWaitingRequestFriend(user);
    }
    /// <summary>
    /// channelName must contain ':', and the second ':'-separated piece is parsed as the channel,
    /// so "a:b" gives "b". A friend request is queued and reported only when the sender is not a
    /// friend, not the player and not already pending. Other commands go to PrivateMessagesDelegate
    /// with the sender's Facebook id copied onto the channel data.
    /// </summary>
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        BPDebug.LogMessage("channelName: " + channelName);
        string[] splited = channelName.Split(':');
        string realChannelName = splited[1];
        BPDebug.LogMessage("realChannelName: " + realChannelName);
        ChannelData targetChannel = ChannelData.Parse(realChannelName);
        ChatUserData senderData = ChatUserData.Parse(sender);
        MessageData messageData = MessageData.Parse((string)message);
        if (messageData.cmd == MessageCmd.FriendRequest)
        {
            if (!IsFriend(senderData) && !IsItMe(senderData) && !IsWaitingRequestAccept(senderData))
            {
                senderData.fbId = messageData.fbId;
                waitingRequestList.Add(senderData);
                if (this.FriendRequestDelegate != null)
                {
                    this.FriendRequestDelegate(senderData);
                }
            }
        }
        else
        {
            if (this.PrivateMessagesDelegate != null)
            {
                targetChannel.fbId = messageData.fbId;
                this.PrivateMessagesDelegate(targetChannel, senderData, messageData);
            }
        }
    }
    /// <summary>
    /// Updates the first matching friend's status in memory only, without saving.
    /// FriendStatusUpdateDelegate is notified 0.5 seconds later through IDelay, even for users who
    /// are not in the list.
    /// </summary>
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        for (int i = 0; i < mFriendListData.friendsList.Count; i++)
        {
            if (mFriendListData.friendsList[i].IsSameUser(ChatUserData.Parse(user)))
            {
                mFriendListData.friendsList[i].status = status;
                break;
            }
        }
        StartCoroutine(IDelay(0.5f, () =>
        {
            if (this.FriendStatusUpdateDelegate != null)
            {
                this.FriendStatusUpdateDelegate(new StatusData(user, status, gotMessage, message));
            }
        }));
    }

    /// <summary>
    /// Returns 0 for anyone not in the friend list.
    /// </summary>
    public int GetFriendStatus(ChatUserData friend)
    {
        for (int i = 0; i < mFriendListData.friendsList.Count; i++)
        {
            if (mFriendListData.friendsList[i].IsSameUser(friend))
            {
                return mFriendListData.friendsList[i].status;
            }
        }
        return 0;
    }

    /// <summary>
    /// Coroutine helper that waits the given seconds and then runs the callback.
    /// </summary>
    System.Collections.IEnumerator IDelay(float seconds, System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }


    public void OnApplicationQuit()
    {
        if (chatClient != null)
        {
            chatClient.Disconnect();
        }
    }

    /// <summary>
    /// Runs whenever a client exists, whether or not it is connected.
    /// </summary>
    public void Update()
    {
        if (chatClient != null)
        {
            chatClient.Service(); // make sure we keep dispatching (incoming) messages
        }
    }

    /// <summary>
    /// Only ERROR and WARNING levels are logged; all other levels are dropped.
    /// </summary>
    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        if (level == ExitGames.Client.Photon.DebugLevel.ERROR)
        {
            Debug.LogError(message);
        }
        else if (level == ExitGames.Client.Photon.DebugLevel.WARNING)
        {
            Debug.LogWarning(message);
        }
    }

    /// <summary>
    /// Replaces the whole in-memory list with the JSON saved under "FriendListB", or with an empty
    /// list when nothing is saved.
    /// </summary>
    private void LoadLocalFriendListData()
    {
        string savedFriendList = PlayerPrefs.GetString("FriendListB", string.Empty);
        if (!string.IsNullOrEmpty(savedFriendList))
        {
            mFriendListData = JsonFx.Json.JsonReader.Deserialize<FriendListData>(savedFriendList);
        }
        else
        {
            mFriendListData = new FriendListData();
        }
    }

    /// <summary>
    /// Serializes the whole list and overwrites the previous save under the same key.
    /// </summary>
    private void SaveLocalFriendList(FriendListData friendData)
    {
        string friendListJsonData = JsonFx.Json.JsonWriter.Serialize(friendData);
        PlayerPrefs.SetString("FriendListB", friendListJsonData);
    }

    /// <summary>
    /// Index 0 gets the country group id plus the index, so a US player gets "ADIDIDIDA" + 0, which
    /// is "ADIDIDIDA0". Every later index uses the saved clanId and is left null when none is
    /// saved.
    /// </summary>
    private ChannelData[] ConvertToChannelData(string[] channelNames)
    {
        ChannelData[] channelData = new ChannelData[channelNames.Length];
        string myCountryCode = GetMyContryCode();
        string groupId = GetMyGroupID(myCountryCode);
        for (int i = 0; i < channelData.Length; i++)
        {
            if (i == 0)
            {
                channelData[i] = new ChannelData(groupId + i, channelNames[i]);
            }
            else
            {
                string clanId = PlayerPrefs.GetString("clanId", string.Empty);
                if (!string.IsNullOrEmpty(clanId))
                {
                    channelData[i] = new ChannelData(clanId, channelNames[i]);
                }
            }
        }
        return channelData;
    }
    /// <summary>
    /// Maps a country code to one of four group ids. For example "us" becomes "US", which is in the
    /// first list and gives "ADIDIDIDA". A code in none of the lists gives "ADIDIDIDI".
    /// </summary>
    private string GetMyGroupID(string myCountryCode)
    {
        string groupID = string.Empty;
        string[] countryA = { "AU", "AT", "CA", "DK", "FR", "DE", "JP", "NZ", "NO", "SE", "CH", "GB", "US" }; //A GROUP
        string[] countryB = { "BE", "FI", "HK", "IS", "IE", "IT", "KR", "KW", "LU", "MO", "NL", "PL", "PT",
            "QA", "RU", "SA", "SG", "ZA", "SP", "TW", "UA", "AE" }; //B GROUP
        string[] countryC = { "BS", "BH", "BR", "CL", "CY", "CZ", "EE", "GH", "GR", "HU", "IN", "ID", "IL",
            "KE", "LT", "MT", "MX", "ML", "NA", "NP", "OM", "PH", "PR", "RO", "SI", "TH", "TR", "VN" }; //C GROUP
        if (IsInThisGroup(countryA, myCountryCode))
        {
            groupID = "ADIDIDIDA";
        }
        else if (IsInThisGroup(countryB, myCountryCode))
        {
            groupID = "ADIDIDIDB";
        }
        else if (IsInThisGroup(countryC, myCountryCode))
        {
            groupID = "ADIDIDIDC";
        }
        else
        {
            groupID = "ADIDIDIDI";
        }
        return groupID;
    }
    private bool IsInThisGroup(string[] groupContry, string myCountryCode)
    {
        // Uppercases before the exact comparison, so lowercase codes still match. A null code
        // would throw here.
        string code = (myCountryCode).ToUpper();
        for (int i = 0; i < groupContry.Length; i++)
        {
            if (code.Equals(groupContry[i]))
            {
                return true;
            }
        }
        return false;
    }
    private ChannelData[] ConvertToChatData(string[] stringDatas)
    {
        ChannelData[] dataResult = new ChannelData[stringDatas.Length];
        for (int i = 0; i < stringDatas.Length; i++)
        {
            dataResult[i] = ChannelData.Parse(stringDatas[i]);
        }
        return dataResult;
    }
    /// <summary>
    /// Sends the CancelPWM command through a publish or a private send, depending on
    /// isPublicChannel. Both paths stamp the Facebook id.
    /// </summary>
    public void SendCancelPWM(ChannelData channel, bool isPublicChannel, PWMData data)
    {
        var message = new MessageData(MessageCmd.CancelPWM, data.ToJson());
        if (isPublicChannel)
        {
            SendPublishMessage(channel, message);
        }
        else
        {
            SendPrivateMessage(channel, message);
        }
    }

    /// <summary>
    /// Acts only while the client is connected. forceDisconnect is set first so OnDisconnected
    /// shows no reconnect prompt, and the avatar cache is flushed before the disconnect.
    /// </summary>
    public void Disconnected()
    {
        if (chatClient != null && isConnected)
        {
            forceDisconnect = true;
            Singleton<FBAvatarDownloader>.Instance.FlushCache();
            chatClient.Disconnect();
        }
    }

    #region HELPFUL METHODS
    void ShowLoading()
    {
        Singleton<WaitScene>.Instance.ShowLoading();
    }

    void HideLoading()
    {
        Singleton<WaitScene>.Instance.HideLoading();
    }

    /// <summary>
    /// Empty when no clan name is saved, and then GetDefaultChannelToJoin returns World only.
    /// </summary>
    string GetMyClanName()
    {
        return PlayerPrefs.GetString("ClanName", string.Empty);
    }

    string GetMyContryCode()
    {
        return TSingleton<FlagManager>.Instance.GetMyContryCode();
    }
    #endregion
}
