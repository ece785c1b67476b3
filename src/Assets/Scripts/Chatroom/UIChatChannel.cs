/*
 * A single chat channel panel, combining a tab toggle, a list of message items, an input field and
 * buttons for emotions, play-with-me challenges and clan aid. AssignChannel binds a ChannelData
 * and a message cap, and AddNewMessage turns each incoming message into a prefab item chosen by
 * its command. Consecutive plain text from the same sender is merged into one bubble. Every new
 * item joins mMessages, and TruncateMessages drops the oldest past the cap. Outgoing text passes a
 * rate limiter and is then sent privately or published, depending on channelType. Clan panels gate
 * input on a stored clan id and flag unseen messages from others.
 */
using System;
using System.Collections.Generic;
using AbiClientLib;
using ABIPlugins;
using DG.Tweening;
using Facebook.Unity;
using Localization;
using Mp.Pvp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIChatChannel : MonoBehaviour
{
    public Toggle tabToggle;
    public ChannelType channelType;
    public Text channelNameText;
    public UIMessageItem optChatMessage;
    public UIMessageItem myChatMessage;
    public UIPlayWithMeItem pwmItemPrefab;
    public UIClanAidItem clanAidItemPrefab;
    public FriendNotification notification;
    public Button clanAidButton;
    public InputField InputFieldChat;
    public Button emotionButton;
    public Button pwmButton;
    public Button goClanButton;
    public GameObject clanMsg;
    public Transform content;

    /// <summary>
    /// Oldest first; TruncateMessages removes from index 0.
    /// </summary>
    public readonly List<UIMessageBase> mMessages = new List<UIMessageBase>();
    /// <summary>
    /// Names each created item; it keeps growing after truncation, so names are not list positions.
    /// </summary>
    private int messageIndex;
    /// <summary>
    /// The last plain chat bubble, which may absorb more text from its sender; it is set to null
    /// after PWM or clan aid items so the next text starts a new bubble.
    /// </summary>
    private UIMessageBase mLastSenderMessage;
    public ChannelData channelInfo;
    public int messageLimit;
    public RectTransform rectTransform;
    private PWMData mLastPWMData;
    private ChatTimeValidator mChatTimeValidator;

    /// <summary>
    /// Listeners are wired once per instance. The clan tab check is delayed half a second through
    /// Invoke.
    /// </summary>
    private void Awake()
    {
        mChatTimeValidator = new ChatTimeValidator();
        InputFieldChat.onEndEdit.AddListener((value) => { OnEnterSend(); });
        emotionButton.onClick.AddListener(() => { OnClickEmotion(); });
        pwmButton.onClick.AddListener(() => { ClickRaisePWMEvent(); });
        tabToggle.onValueChanged.AddListener((value) => { OnToggleValueChange(value); });
        CheckClanTabState();
        Invoke(nameof(CheckActiveClanTab), 0.5f);
    }

    /// <summary>
    /// Each button is optional. A panel that sets clanMsg must also set clanAidButton, because that
    /// branch uses it without a check.
    /// </summary>
    private void CheckClanTabState()
    {
        if (goClanButton != null)
        {
            goClanButton.onClick.AddListener((() => { ClickGoClan(); }));
        }

        if (clanAidButton != null)
        {
            clanAidButton.onClick.AddListener((() => { ClickClanAidMsg(); })); 
        }
        

        if (clanMsg != null)
        {
            // A non-empty stored "clanId" counts as joined. Otherwise the hint is shown and
            // typing, emotions and PWM are disabled.
            var clanId = PlayerPrefs.GetString("clanId", string.Empty);
            var isJoinClan = !string.IsNullOrEmpty(clanId);
            clanMsg.SetActive(!isJoinClan);
            clanAidButton.gameObject.SetActive(isJoinClan);
            InputFieldChat.interactable = isJoinClan;
            emotionButton.interactable = isJoinClan;
            pwmButton.interactable = isJoinClan;
        }
    }

    /// <summary>
    /// Opens and raises this panel only when it is the clan channel and the stored "showClanTab"
    /// flag is 1.
    /// </summary>
    private void CheckActiveClanTab()
    {
        if (PlayerPrefs.GetInt("showClanTab", 0) == 1 && channelType == ChannelType.Clan)
        {
            tabToggle.isOn = true;
            rectTransform.SetAsLastSibling();
        }
    }

    private void OnEnable()
    {
        EventManager.AddListener(EventName.JointPWMEvent, OnPWMEvent);
        EventManager.AddListener(EventName.DeleteChatConversationEvent, ClosePrivateChannel);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventName.JointPWMEvent, OnPWMEvent);
        EventManager.RemoveListener(EventName.DeleteChatConversationEvent, ClosePrivateChannel);
    }

    /// <summary>
    /// Runs on every panel when a conversation is deleted; public panels retake the tab so a tab
    /// stays selected.
    /// </summary>
    public void ClosePrivateChannel(object channel)
    {
        if (channelType == ChannelType.Public && tabToggle != null)
        {
            tabToggle.isOn = true;
        }
    }

    public void OnPWMEvent(object obj)
    {
    }

    /// <summary>
    /// Joins ChatPanelManager's toggle group, so turning one tab on turns the others off.
    /// </summary>
    public void AssignChannel(ChannelData channelData, int messageLimit)
    {
        channelInfo = channelData;
        channelNameText.text = channelData.channelName;
        this.messageLimit = messageLimit;
        if (tabToggle != null) tabToggle.group = ChatPanelManager.Instance.chatToggleGroup;
    }

    /// <summary>
    /// Last sibling is drawn on top; Hide does the reverse with first sibling.
    /// </summary>
    public void Show()
    {
        rectTransform.SetAsLastSibling();
        if (tabToggle != null) tabToggle.isOn = true;
    }

    /// <summary>
    /// The event fires on both on and off changes and carries the channel id whenever a channel is
    /// bound.
    /// </summary>
    public void OnToggleValueChange(bool isOn)
    {
        if (channelInfo != null)
        {
            EventManager.TriggerEvent(EventName.ActivePrivateChannel , channelInfo.id);
        }

        if (isOn && channelType == ChannelType.Clan)
        {
            notification.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("IdClan", 0) != 0)
            {
                PlayerPrefs.SetInt("AidClan2", 1);
            }
        }
    }

    public void Hide()
    {
        rectTransform.SetAsFirstSibling();
        if (tabToggle != null) tabToggle.isOn = false;
    }

    /// <summary>
    /// Dispatches on msg.cmd. RaisePWM and ClanAid add special items, JointPWM and CancelPWM only
    /// update existing items, and anything else is chat text.
    /// </summary>
    public void AddNewMessage(ChatUserData user, MessageData msg)
    {
        if (msg.cmd == MessageCmd.RaisePWM)
        {
            var isOtherUser = !ChatHandler.Instance.IsItMe(user);
            var pwmItem = Instantiate(pwmItemPrefab, Vector3.zero, Quaternion.identity, content);
            pwmItem.gameObject.name = messageIndex.ToString();
            // The final flag is true only on individual channels.
            pwmItem.SetAdapter(user, PWMData.Parse(msg.content), channelInfo, isOtherUser, channelType == ChannelType.Individual);
            mMessages.Add(pwmItem);
            mLastSenderMessage = null;
            messageIndex++;
            TruncateMessages();
        }
        else if (msg.cmd == MessageCmd.JointPWM || msg.cmd == MessageCmd.CancelPWM)
        {
            // Join and cancel add no item. Every PWM item whose roomCode equals the message's is
            // disabled, and the content is parsed again for each item checked.
            for (int i = 0; i < mMessages.Count; i++)
            {
                if (mMessages[i].IsOfType<UIPlayWithMeItem>())
                {
                    var pwmItem = (UIPlayWithMeItem)mMessages[i];
                    if (pwmItem.data.roomCode.Equals(PWMData.Parse(msg.content).roomCode))
                    {
                        BPDebug.LogMessage("DisablePWM AddNewMessage");
                        pwmItem.DisablePWM();
                    }
                }
            }
        }
        else if (msg.cmd == MessageCmd.ClanAid)
        {
            var isOtherUser = !ChatHandler.Instance.IsItMe(user);
            var clanAidItem = Instantiate(clanAidItemPrefab, Vector3.zero, Quaternion.identity, content);
            clanAidItem.gameObject.name = messageIndex.ToString();
            var clanAidData = ClanAidData.Parse(msg.content);
            // The sender's fbId is overwritten from the message before the item is bound, which
            // changes the passed ChatUserData object.
            user.fbId = msg.fbId;
            clanAidItem.SetAdapter(user, clanAidData, channelInfo, isOtherUser);
            mMessages.Add(clanAidItem);
            mLastSenderMessage = null;
            messageIndex++;
            TruncateMessages();
        }
        else
        {
            // A non-null sprite means the content is an emotion code.
            var emotionSprite = EmotionManager.Instance.GetEmotionSprite(msg.content);
            // Merge rule: if A sends "hi" and then "ok", one bubble holds both. An emotion from A,
            // or any text after a bubble marked as an emotion, starts a new bubble.
            if (mLastSenderMessage != null && mLastSenderMessage.info.IsSameUser(user) &&
                !mLastSenderMessage.isEmotionMsg)
            {
                if (emotionSprite == null)
                {
                    UpdateLastSenderMsg(msg);
                }
                else
                {
                    InstanceNewSenderWithMessage(user, msg, emotionSprite);
                }
            }
            else
            {
                InstanceNewSenderWithMessage(user, msg, emotionSprite);
            }
        }

        // Runs for every command, including join and cancel.
        CheckShowClanNoti(user);
    }

    private void CheckShowClanNoti(ChatUserData user)
    {
        // The badge appears only on the clan channel, for someone else's message, while that tab
        // is off.
        if (channelType == ChannelType.Clan && !ChatHandler.Instance.IsItMe(user) && !tabToggle.isOn)
        {
            notification.gameObject.SetActive(true);
            notification.Noti();
        }
    }

    private void CheckHideClanNoti()
    {
        if (channelType == ChannelType.Clan)
        {
            notification.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pairs the lists by index, so messages must have at least as many entries as senders.
    /// </summary>
    public void AddNewMessages(List<ChatUserData> senders, List<MessageData> messages)
    {
        for (int i = 0; i < senders.Count; i++)
        {
            AddNewMessage(senders[i], messages[i]);
        }
    }

    public void OnClickEmotion()
    {
        EmotionManager.Instance.Show(OnEmotionEnter);
    }

    public void OnEmotionEnter(string code)
    {
        SendOnEnterOrClick(code);
    }

    public void OnEnterSend()
    {
        SendOnEnterOrClick();
    }

    /// <summary>
    /// Does nothing when both the text and the emotion are empty. A send rejected by the rate
    /// limiter shows the remaining wait time and keeps the typed text.
    /// </summary>
    private void SendOnEnterOrClick(string emotionCode = "")
    {
        if (string.IsNullOrEmpty(InputFieldChat.text) && string.IsNullOrEmpty(emotionCode))
        {
            return;
        }

        if (!mChatTimeValidator.IsCanSendNextMsg())
        {
            DialogConfirm.Instance.Show(string.Format(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.text_waiting_x_seconds), mChatTimeValidator.WaitingTimeForNextMsg));
            return;
        }

        // Individual channels send the full typed text through SendChatMessage; every other type
        // goes through SendPublishMessage, which cuts it to 100 characters.
        if (channelType == ChannelType.Individual)
        {
            string msg = string.IsNullOrEmpty(emotionCode) ? InputFieldChat.text : emotionCode;
            MessageData message = new MessageData(MessageCmd.Chat, msg);
            ChatHandler.Instance.SendChatMessage(channelInfo, message);
            InputFieldChat.text = String.Empty;
        }
        else
        {
            SendPublishMessage(emotionCode);
        }
    }

    /// <summary>
    /// A non-empty emotion code replaces the typed text entirely, and the field is cleared either
    /// way.
    /// </summary>
    private void SendPublishMessage ( string emotionCode= "")
    {
        string msg = GetCutChatMsg(InputFieldChat.text);
        if (!string.IsNullOrEmpty(emotionCode))
        {
            msg = emotionCode;
        }
        MessageData message = new MessageData(MessageCmd.Chat, msg);
        ChatHandler.Instance.SendPublishMessage(channelInfo, message);
        InputFieldChat.text = String.Empty;
    }
    
    /// <summary>
    /// Keeps the first 100 characters: 150 in gives 100 out, and 80 in comes back unchanged.
    /// </summary>
    private string GetCutChatMsg(string originMsg)
    {
        var cutMsg = originMsg;
        if(originMsg.Length > 100)
            cutMsg = originMsg.Substring(0, 100);

        return cutMsg;
    }

    private void SendPrivateMessage()
    {
        string msg = GetCutChatMsg(InputFieldChat.text);
        var message = new MessageData(MessageCmd.Chat, msg);
        ChatHandler.Instance.SendPrivateMessage(channelInfo, message);
        InputFieldChat.text = String.Empty;
    }

    /// <summary>
    /// The cast holds because only InstanceNewSenderWithMessage assigns a non-null value, and it
    /// uses UIMessageItem prefabs.
    /// </summary>
    private void UpdateLastSenderMsg(MessageData msg)
    {
        ((UIMessageItem)mLastSenderMessage).AddChatMessage(msg);
    }

    /// <summary>
    /// Clan access needs the clan feature on, level 20 or more and a Facebook login; otherwise a
    /// dialog or the login popup is shown.
    /// </summary>
    public void ClickGoClan()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        if (GAMESTATE.isClan)
        {
            if (DecodeData.Get(GAMESTATE.LEVEL, 1) < 20)
            {
                DialogConfirm.Instance.Show((TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_pass_x_lv_campaign_first, 20)));
                return;
            }

            if (FB.IsLoggedIn)
            {
                DungRequestBehaviour.Instance.InitClan();
            }
            else
            {
                PopupLoginFB.Instance.Show();
            }
        }
        else
        {
            DialogConfirm.Instance.Show((TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_coming_soon)));
        }
    }

    /// <summary>
    /// Once the popup returns a bet, the flow checks level and funds, shows loading, and validates
    /// the player with the server. It then connects with a 3-second limit, announces the challenge
    /// and creates a coded 1v1 room. Each failure path hides the loading screen.
    /// </summary>
    public void ClickRaisePWMEvent()
    {
        PWMModePopup.Instance.Show((bet, betType) =>
        {
            if (DecodeData.Get(GAMESTATE.LEVEL, 1) < 5)
            {
                DialogConfirm.Instance.Show((TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_pass_x_lv_campaign_first, 4)));
                return;
            }

            if ((betType == BetType.Gold && GoldInapp.Instance.CheckGold(bet)) || (betType == BetType.Crystal && GoldInapp.Instance.CheckCrystal(bet)))
            {
                WaitScene.Instance.ShowLoading();
                AbiClientLib.RequestMananger.ValidateBeforePlay((ok) =>
                {
                    if (ok)
                    {
                        TSingleton<PvPGameFlowHandler>.Instance.SetPhotoEventCallback(PVPMode.PVPSingle);
                        ConnectPhoton((success) =>
                        {
                            if (!success)
                            {
                                WaitScene.Instance.HideLoading();
                                DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
                                return;
                            }
                            var level = DecodeData.Get(GAMESTATE.LEVEL, 1);
                            var combatPower = PlayerPrefs.GetInt("CombatPower", 30000);
                            mLastPWMData = new PWMData(bet, betType, level, combatPower);
                            // The challenge message is sent before the room is created, and the
                            // same PWMData is shared through ItemManager for the match.
                            var msg = new MessageData(MessageCmd.RaisePWM, mLastPWMData.ToJson());
                            SendPWMMessage(msg);

                            ItemManager.pwmChannelInfo = this.channelInfo;
                            ItemManager.pwmData = mLastPWMData;
                            ItemManager.maxPlayer = 2;
                            WaitScene.Instance.HideLoading();

                            var config = PvPGameConfig.CreateGameConfig(2, mLastPWMData.bet, mLastPWMData.betType,
                                mLastPWMData.roomCode.ToString(), PVPType.PvP1vs1Chat, 3);

                            UIQuickPlay1vs1.GetQuickRoomFilter(config, ItemManager.combatPower, (roomFilter) =>
                            {
                                ItemManager.ParsePvPRandomConfig(ref config);
                                config.roomFilters = roomFilter;
                                TSingleton<PvPGameFlowHandler>.Instance.CreateRoomWithCode(config);
                            });
                        });
                    }
                    else
                    {
                        WaitScene.Instance.HideLoading();
                    }
                });
            }
            else
            {
                DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(betType == BetType.Gold ? LocalizationKey.msg_not_enough_gold : LocalizationKey.msg_not_enough_crystal), () =>
                {
                    DialogInapp.Instance.Show(betType == BetType.Gold ? 0 : 3, true);
                });
            }
        });
    }

    /// <summary>
    /// The request has two callbacks: success carries the two delays for the popup, and failure
    /// carries a result string for the waiting screen.
    /// </summary>
    public void ClickClanAidMsg()
    {
        SoundManager.Instance.PlaySoundUI(GAMESTATE.SOUND_CLICK);
        Debug.Log("ClanAid");
        UIWating.Instance.Show();
        DungRequestBehaviour.mGetClanAidInfo.Request((delayAskTime, delayAcceptTime) =>
        {
            CallBackClickClanAid(delayAskTime, delayAcceptTime);
        }, (result) =>
        {
            CallBackClickClanAid(result);
        });
    }

    private void CallBackClickClanAid(string result)
    {
        UIWating.Instance.Hide(result);
    }

    /// <summary>
    /// Sets "AidClan3" to 1, then opens the aid popup only after the waiting screen has closed.
    /// </summary>
    private void CallBackClickClanAid(long delayAskTime, long delayAcceptTime)
    {
        PlayerPrefs.SetInt("AidClan3", 1);
        UIWating.Instance.Hide(() =>
        {
            PopupClanAid.Instance.Show(delayAskTime, delayAcceptTime);
        });
    }

    /// <summary>
    /// ItemManager.pwmPublicChannel records which send path the challenge took.
    /// </summary>
    private void SendPWMMessage(MessageData msg)
    {
        if (channelType == ChannelType.Individual)
        {
            ItemManager.pwmPublicChannel = false;
            ChatHandler.Instance.SendPrivateMessage(channelInfo, msg);
        }
        else
        {
            ItemManager.pwmPublicChannel = true;
            ChatHandler.Instance.SendPublishMessage(channelInfo, msg);
        }
    }

    private void ConnectPhoton(System.Action<bool> callback)
    {
        TSingleton<PvPGameFlowHandler>.Instance.Connect(callback, 3f);
    }

    /// <summary>
    /// The prefab depends on whether the local user sent the message, and the new item becomes the
    /// merge target for that sender's following text.
    /// </summary>
    private void InstanceNewSenderWithMessage(ChatUserData userInfo, MessageData msgInfo, Sprite emotionSprite)
    {
        var isOtherUser = !ChatHandler.Instance.IsItMe(userInfo);
        var chatItem = Instantiate(isOtherUser ? optChatMessage : myChatMessage, Vector3.zero, Quaternion.identity,
            content);
        chatItem.gameObject.name = messageIndex.ToString();
        chatItem.SetAdapter(userInfo, isOtherUser, msgInfo, channelType == ChannelType.Individual, emotionSprite);
        mMessages.Add(chatItem);
        mLastSenderMessage = chatItem;
        messageIndex++;
        TruncateMessages();
    }

    /// <summary>
    /// A cap of zero or less disables trimming. With a cap of 30 and 32 items, truncateIndex is 2,
    /// so items 0 and 1 are deleted and removed from the list.
    /// </summary>
    public void TruncateMessages()
    {
        if (messageLimit <= 0 || mMessages.Count <= messageLimit) return;
        var truncateIndex = mMessages.Count - messageLimit;
        for (int i = 0; i < truncateIndex; i++)
        {
            mMessages[i].Delete();
        }

        mMessages.RemoveRange(0, truncateIndex);
    }

    public bool IsTabActive()
    {
        return tabToggle.isOn;
    }
}
