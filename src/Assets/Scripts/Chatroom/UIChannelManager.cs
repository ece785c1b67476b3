/*
 * Routes chat traffic from ChatHandler to on-screen channel panels. There are three fixed public
 * panels, bound to the default channels in LoadStart, and private panels created on demand. Each
 * private panel gets a chat-head toggle, and both are tracked in actIndivChannel by channel id.
 * OnEnable hooks ChatHandler delegates and EventManager events, and OnDisable unhooks the same
 * set. Incoming batches go to the matching public panel or to UpdatePrivateChannel, which creates
 * a private channel on its first message. Creating, showing and closing a private channel each end
 * with ChatPanelScaleManager.UpdateChannelSize so the layout follows the number of panels.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIChannelManager : MonoBehaviour
{
    /// <summary>
    /// LoadStart fills these slots by index from DefaultChannelToJoint, so that array's order must
    /// match and it must not be longer than this one, or the loop indexes past the end.
    /// </summary>
    public UIChatChannel[] publicChannels;                  // 0 - World, 1 - Country, 2 - Private message
    public RectTransform rectTransform;
    public UIChatChannel chatChannelPrefab;
    public ToggleGroup chatHeadToggleGroup;
    public UIChatHeadItem chatHeadItemPrefab;
    public Transform chatHeadContent;
    public Transform privateChannelParent;
    public Toggle chatTabToggle;

    /// <summary>
    /// Passed to AssignChannel as each panel's cap; UIChatChannel.TruncateMessages then deletes the
    /// oldest items, so the 31st public message removes the first.
    /// </summary>
    public readonly int publicChannelLimitMesssage = 30;
    public readonly int privateChannelLimitMesssage = 20;

    /// <summary>
    /// Only used to name chat-head objects; it grows on every creation and is never reset, so names
    /// stay distinct even after channels are closed.
    /// </summary>
    private int activeChatHeadIndex = 0;
    private ChannelData activePrivateChannel;
    /// <summary>
    /// Keyed by ChannelData.id; Dictionary.Add throws on a duplicate id, which is why every
    /// creation path checks ContainsKey first.
    /// </summary>
    private Dictionary<string, IndividualChannelInfo> actIndivChannel = new Dictionary<string, IndividualChannelInfo>();

    /// <summary>
    /// Subscribes the default channels first, then binds each one to the public panel at the same
    /// index.
    /// </summary>
    public void LoadStart()
    {
        ChatHandler.Instance.SubcribleDefautChannel();

        if (ChatHandler.Instance.DefaultChannelToJoint != null)
        {
            for (int i = 0, length = ChatHandler.Instance.DefaultChannelToJoint.Length; i < length; i++)
            {
                publicChannels[i].AssignChannel(ChatHandler.Instance.DefaultChannelToJoint[i], publicChannelLimitMesssage);
            }
        }


        // A conversation stored under "OptId" is opened once on load, and the key is emptied
        // afterwards so it does not reopen next time.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("OptId", string.Empty)))
        {
            var channelData = ChannelData.Parse(ChatUserData.Parse(PlayerPrefs.GetString("OptId", string.Empty)));
            ShowOrCreatePrivateChannel(channelData);
            PlayerPrefs.SetString("OptId", string.Empty);
        }
    }

    /// <summary>
    /// These subscriptions are paired one for one with OnDisable, so a disabled manager receives no
    /// chat callbacks or events.
    /// </summary>
    private void OnEnable()
    {
        ChatHandler.Instance.PublishMessagesDelegate += OnGetMessages;
        ChatHandler.Instance.PrivateMessagesDelegate += OnGetPrivateMessages;

        EventManager.AddListener(EventName.DeleteChatConversationEvent, ClosePrivateChannel);

        EventManager.AddListener(EventName.ChatClickEvent, ShowOrCreatePrivateChannel);
    }

    private void OnDisable()
    {
        ChatHandler.Instance.PublishMessagesDelegate -= OnGetMessages;
        ChatHandler.Instance.PrivateMessagesDelegate -= OnGetPrivateMessages;

        EventManager.RemoveListener(EventName.DeleteChatConversationEvent, ClosePrivateChannel);
        EventManager.RemoveListener(EventName.ChatClickEvent, ShowOrCreatePrivateChannel);
    }

    public void OnGetPrivateMessages(ChannelData channelData, ChatUserData sender, MessageData message)
    {
        UpdatePrivateChannel(channelData, new List<ChatUserData>() { sender }, new List<MessageData>() { message });
    }

    /// <summary>
    /// Both lists are cleared after dispatch, so no panel may keep references to them; the caller
    /// gets them back empty.
    /// </summary>
    public void OnGetMessages(ChannelData channelData, ref List<ChatUserData> senders, ref List<MessageData> messages)
    {
        if (ChatHandler.Instance.IsPublicChannel(channelData))
        {
            for (int i = 0; i < publicChannels.Length; i++)
            {
                // A public channel with no matching panel drops its messages silently.
                if (publicChannels[i].channelInfo.IsSameChannel(channelData))
                {
                    publicChannels[i].AddNewMessages(senders, messages);
                    break;
                }
            }
        }
        else
        {
            UpdatePrivateChannel(channelData, senders, messages);
        }
        senders.Clear();
        messages.Clear();
    }

    /// <summary>
    /// Builds the private panel hidden, binds it with the private cap and any initial messages,
    /// then creates a chat head that starts toggled on.
    /// </summary>
    public UIChatChannel InstantiateNewPrivateChannel(ChannelData channelData, List<ChatUserData> senders = null, List<MessageData> messages = null)
    {
        IndividualChannelInfo individualChannelInfo = new IndividualChannelInfo();
        individualChannelInfo.userData = new ChatUserData(channelData.id, channelData.channelName);
        individualChannelInfo.userData.fbId = channelData.fbId;
        UIChatChannel chatChannel = Instantiate(chatChannelPrefab, Vector3.zero, Quaternion.identity, privateChannelParent);
        chatChannel.rectTransform.localPosition = Vector3.zero;
        chatChannel.Hide();
        chatChannel.AssignChannel(channelData, privateChannelLimitMesssage);

        if (senders != null)
        {
            chatChannel.AddNewMessages(senders, messages);
        }
        individualChannelInfo.chatChannel = chatChannel;

        UIChatHeadItem chatHeadItem = Instantiate(chatHeadItemPrefab, Vector3.zero, Quaternion.identity, chatHeadContent);
        individualChannelInfo.chatHead = chatHeadItem;
        chatHeadItem.gameObject.name = activeChatHeadIndex.ToString();
        chatHeadItem.SetData(individualChannelInfo.userData, ChatHandler.Instance.IsFriend(individualChannelInfo.userData));
        chatHeadItem.SetToggleGroup(chatHeadToggleGroup);
        chatHeadItem.SetToggleState(true);
        // The chat head is raised only when there is a first sender and it is not the local user;
        // a channel opened by the local user stays in place.
        chatHeadItem.MoveToTop(senders != null && senders.Count > 0 && !ChatHandler.Instance.IsItMe(senders[0]));
        activeChatHeadIndex++;
        // Registered last, after both objects exist; a duplicate id would throw here.
        actIndivChannel.Add(channelData.id, individualChannelInfo);
        // Resize chanel
        ChatPanelScaleManager.Instance.UpdateChannelSize();
        return chatChannel;
    }
    
    /// <summary>
    /// Takes object because it is also an EventManager listener; a non-ChannelData argument fails
    /// the cast. It switches to the chat tab and brings this manager's panel to the front.
    /// </summary>
    public void ShowOrCreatePrivateChannel(object channel)
    {
        chatTabToggle.isOn = true;
        ChannelData chaData = (ChannelData)channel;
        rectTransform.SetAsLastSibling();
        if (actIndivChannel.ContainsKey(chaData.id))
        {
            actIndivChannel[chaData.id].chatChannel.Show();
            actIndivChannel[chaData.id].chatHead.SetToggleState(true);
        }
        else
        {
            InstantiateNewPrivateChannel(chaData).Show();
        }
        // Resize chanel
        ChatPanelScaleManager.Instance.UpdateChannelSize();
    }

    /// <summary>
    /// For a known channel with messages, the chat head is raised only when the first sender is
    /// someone else and that channel's tab is not active. An unknown channel is created with the
    /// messages.
    /// </summary>
    public void UpdatePrivateChannel(ChannelData channelData, List<ChatUserData> senders = null, List<MessageData> messages = null)
    {
        if (actIndivChannel.ContainsKey(channelData.id))
        {
            if (senders != null)
            {
                actIndivChannel[channelData.id].chatChannel.AddNewMessages(senders, messages);
                if (!ChatHandler.Instance.IsItMe(senders[0]) && !actIndivChannel[channelData.id].chatChannel.IsTabActive())
                {
                    actIndivChannel[channelData.id].chatHead.MoveToTop(true);
                }
            }
        }
        else
        {
            InstantiateNewPrivateChannel(channelData, senders, messages);
        }
    }

    /// <summary>
    /// The entry leaves the dictionary before destruction. DestroyImmediate removes both objects at
    /// once, before the resize call below runs.
    /// </summary>
    public void ClosePrivateChannel(object channel)
    {
        ChannelData chaData = (ChannelData) channel;
        if (actIndivChannel.ContainsKey(chaData.id))
        {
            var indivInfo = actIndivChannel[chaData.id];
            actIndivChannel.Remove(chaData.id);
            DestroyImmediate(indivInfo.chatChannel.gameObject);
            DestroyImmediate(indivInfo.chatHead.gameObject);
            ChatHandler.Instance.UnSubscribeChannel(chaData);
        }
        ChatPanelScaleManager.Instance.UpdateChannelSize();
    }

    /// <summary>
    /// Despite the name, this writes a single message into the public panel at slot 2.
    /// </summary>
    public void UpdatePrivateChannel(ChatUserData user, MessageData message)
    {
        publicChannels[2].AddNewMessage(user, message);
    }

    /// <summary>
    /// Brings the whole manager panel to the front before showing the world tab.
    /// </summary>
    public void ShowWorldChannel()
    {
        rectTransform.SetAsLastSibling();
        publicChannels[0].Show();
    }

    public void UpdateWorldChannel(List<ChatUserData> senders, List<MessageData> messages)
    {
        publicChannels[0].AddNewMessages(senders, messages);
    }

    public void ShowCountryChannel()
    {
        rectTransform.SetAsLastSibling();
        publicChannels[1].Show();
    }

    public void UpdateCountryChangel(List<ChatUserData> senders, List<MessageData> messages)
    {
        publicChannels[1].AddNewMessages(senders, messages);
    }
}
