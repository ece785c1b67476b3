// The chat, where the Home scene holds it: the chat entry (ChatHomeManager: the player's name and the chat button that
// saves it and connects), the chat panel shown once connected (ChatPanelManager, UIChannelManager with its World, Clan
// and private-messages tabs, the chat heads of private conversations), the emotion and "play with me" bet pickers,
// and the friend profiles (ProfileFriendView in the world, the UIProfileFriend popup). The chat's prefabs (a private
// conversation's channel, its chat head, the message items) are registered by path ("Chat/...").
//
// Two copies of the game chat through the game server stand-in: start it (dotnet run --project stubs/GameServer), then
// run each copy as a device of its own (DEVICE_ID) with its own PlayerPrefs file naming the player, e.g.
//   echo '{"NameUser":"Ace","countryCode":"US"}' > /tmp/a.json
//   printf 'click BtnChat\nwait 1\nUIChatChannel.OnEmotionEnter [emo1]\nwait 1\n' | DEVICE_ID=a1 PLAYERPREFS_FILE=/tmp/a.json dotnet run --project example
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The emotions the picker offers, and the ships a friend's profile may show (best ship 1..10).
    const int Emotions = 8;
    const int ProfileShips = 10;

    /// <summary>
    /// Chat() and ChatChannelObject load these same paths with Resources.Load and take a component
    /// from the result, so each path here must match theirs exactly.
    /// </summary>
    internal static void RegisterChat()
    {
        // Both message items come from one factory, differing only in the object name;
        // ChatChannelObject puts "OptChatMessage" into optChatMessage and "MyChatMessage" into
        // myChatMessage.
        EngineHost.RegisterPrefab("Chat/OptChatMessage", () => MessageItemPrefab("OptChatMessage"));
        EngineHost.RegisterPrefab("Chat/MyChatMessage", () => MessageItemPrefab("MyChatMessage"));
        EngineHost.RegisterPrefab("Chat/PlayWithMeItem", PlayWithMeItemPrefab);
        EngineHost.RegisterPrefab("Chat/ClanAidItem", ClanAidItemPrefab);
        EngineHost.RegisterPrefab("Chat/ChatHeadItem", ChatHeadItemPrefab);
        // This path is made by PrivateChannelPrefab, an Individual channel with no clan parts, and
        // Chat() gives it to the channel manager as the template for private conversations.
        EngineHost.RegisterPrefab("Chat/ChatChannel", PrivateChannelPrefab);
    }

    // What the Home scene holds for the chat; Home() calls it with its canvas.
    static void Chat(Transform canvas)
    {
        var chatHome = Ui("ChatHome", canvas).AddComponent<ChatHomeManager>();
        chatHome.inputFieldUsername = Ui("InputFieldUsername", chatHome.transform).AddComponent<InputField>();
        // The click runs the entry manager's OnClickConnect first, then QuickConnect on the
        // ChatHandler singleton, in the order the lambda lists them.
        Button("BtnChat", chatHome.transform, () =>
        {
            chatHome.OnClickConnect();
            ChatHandler.Instance.QuickConnect();
        });

        // The false argument makes the panel start hidden, so everything below is built under an
        // inactive panel.
        var panel = Ui("ChatPanel", canvas, false).AddComponent<ChatPanelManager>();
        Transform p = panel.transform;
        panel.chatToggleGroup = Ui("ChatToggleGroup", p).AddComponent<ToggleGroup>();
        Button("BtnHideChat", p, panel.OnHideClick);

        var channels = Ui("UIChannelManager", p).AddComponent<UIChannelManager>();
        panel.channelManager = channels;
        // The cast holds only if Ui gives its objects a RectTransform; otherwise it throws
        // InvalidCastException. ChatChannelObject relies on the same cast.
        channels.rectTransform = (RectTransform)channels.transform;
        // The template is the component on the object RegisterChat builds for "Chat/ChatChannel",
        // not a scene object.
        channels.chatChannelPrefab = Resources.Load<GameObject>("Chat/ChatChannel").GetComponent<UIChatChannel>();
        channels.chatHeadItemPrefab = Resources.Load<GameObject>("Chat/ChatHeadItem").GetComponent<UIChatHeadItem>();
        channels.chatTabToggle = Ui("ChatTab", p).AddComponent<Toggle>();
        // The chat-head bar starts hidden and carries its own toggle group, separate from the
        // tabs' group; its content transform is where the heads go, and the scale manager below is
        // given the same bar and content.
        GameObject chatHeadBar = Ui("ChatHeads", p, false);
        channels.chatHeadToggleGroup = chatHeadBar.AddComponent<ToggleGroup>();
        channels.chatHeadContent = Ui("ChatHeadContent", chatHeadBar.transform).transform;
        channels.privateChannelParent = Ui("PrivateChannels", channels.transform).transform;
        channels.publicChannels = new[]
        {
            ChatChannel("WorldChannel", ChannelType.World, channels.transform, false),
            ChatChannel("ClanChannel", ChannelType.Clan, channels.transform, true),
            ChatChannel("PrivateMessageChannel", ChannelType.Public, channels.transform, false),
        };
        foreach (UIChatChannel tab in channels.publicChannels) tab.tabToggle.group = panel.chatToggleGroup;
        // Because all three tabs share one group, turning index 0 on leaves World as the open tab
        // at start.
        channels.publicChannels[0].tabToggle.isOn = true;

        // The scale manager is added to the panel's own object and reads the channel rect, bar and
        // content assigned above, so it has to come after them.
        var scale = panel.gameObject.AddComponent<ChatPanelScaleManager>();
        scale.channelsRect = channels.rectTransform;
        scale.chatHeadBar = chatHeadBar;
        scale.chatHeadContent = channels.chatHeadContent;

        // The sprite and button arrays are both sized Emotions (8), so button i, named BtnEmotion0
        // to BtnEmotion7, lines up with sprite i.
        var emotions = Ui("EmotionManager", canvas, false).AddComponent<EmotionManager>();
        emotions.emotionSprites = Sprites(Emotions).ToArray();
        emotions.emotionButtons = new Button[Emotions];
        for (int i = 0; i < Emotions; i++) emotions.emotionButtons[i] = Button("BtnEmotion" + i, emotions.transform);

        // One button per entry of GOLD_BETS and of CRYSTAL_BETS, each named after its bet value; a
        // gold value of 100 would give "BtnBetGold100". Both arrays follow those lists' lengths.
        var bets = Ui("PWMModePopup", canvas, false).AddComponent<PWMModePopup>();
        bets.goldButtons = new Button[PWMModePopup.GOLD_BETS.Length];
        for (int i = 0; i < bets.goldButtons.Length; i++) bets.goldButtons[i] = Button("BtnBetGold" + PWMModePopup.GOLD_BETS[i], bets.transform);
        bets.crystalButtons = new Button[PWMModePopup.CRYSTAL_BETS.Length];
        for (int i = 0; i < bets.crystalButtons.Length; i++) bets.crystalButtons[i] = Button("BtnBetCrystal" + PWMModePopup.CRYSTAL_BETS[i], bets.transform);

        FriendProfiles(canvas);
    }

    // A public channel's tab: the clan's also holds what shows without a clan (the go-to-clan button), the clan aid
    // button and the count of new messages; the other tabs have none of these.
    static UIChatChannel ChatChannel(string name, ChannelType type, Transform parent, bool isClan)
    {
        UIChatChannel channel = ChatChannelObject(name, type, parent);
        // Only the clan tab builds these four parts; ClanMsg and the notification start hidden.
        if (isClan)
        {
            channel.clanMsg = Ui("ClanMsg", channel.transform, false);
            channel.goClanButton = Button("BtnGoClan", channel.clanMsg.transform);
            channel.clanAidButton = Button("BtnClanAid", channel.transform);
            // The notification is parented to the tab toggle, not the channel, so its count sits
            // on the tab itself.
            channel.notification = Ui("Notification", channel.tabToggle.transform, false).AddComponent<FriendNotification>();
            channel.notification.txtCount = Label("TextCount", channel.notification.transform);
        }
        else
        {
            // The other tabs build none of the clan parts; their four fields are handed to
            // EngineHost.LeaveNone instead.
            LeaveClanPartsNone(channel);
        }
        return channel;
    }

    /// <summary>
    /// nameof keeps these four field names tied to UIChatChannel at compile time. Non-clan public
    /// tabs and every private channel prefab go through here.
    /// </summary>
    static void LeaveClanPartsNone(UIChatChannel channel)
    {
        foreach (string field in new[] { nameof(UIChatChannel.clanMsg), nameof(UIChatChannel.goClanButton), nameof(UIChatChannel.clanAidButton), nameof(UIChatChannel.notification) })
            EngineHost.LeaveNone(channel, field);
    }

    /// <summary>
    /// Builds what every channel has, public or private; because it loads the "Chat/..." prefabs
    /// through Resources, RegisterChat's registrations must already be in place when it runs.
    /// </summary>
    static UIChatChannel ChatChannelObject(string name, ChannelType type, Transform parent)
    {
        var channel = Ui(name, parent).AddComponent<UIChatChannel>();
        Transform t = channel.transform;
        channel.channelType = type;
        channel.rectTransform = (RectTransform)t;
        channel.tabToggle = Ui("Tab", t).AddComponent<Toggle>();
        // The channel's name label is a child of the tab toggle, not of the channel.
        channel.channelNameText = Label("TextChannelName", channel.tabToggle.transform);
        channel.optChatMessage = Resources.Load<GameObject>("Chat/OptChatMessage").GetComponent<UIMessageItem>();
        channel.myChatMessage = Resources.Load<GameObject>("Chat/MyChatMessage").GetComponent<UIMessageItem>();
        channel.pwmItemPrefab = Resources.Load<GameObject>("Chat/PlayWithMeItem").GetComponent<UIPlayWithMeItem>();
        channel.clanAidItemPrefab = Resources.Load<GameObject>("Chat/ClanAidItem").GetComponent<UIClanAidItem>();
        channel.content = Ui("Content", t).transform;
        channel.InputFieldChat = Ui("InputFieldChat", t).AddComponent<InputField>();
        channel.emotionButton = Button("BtnEmotion", t);
        channel.pwmButton = Button("BtnPlayWithMe", t);
        return channel;
    }

    // A private conversation's channel, made for each conversation.
    static GameObject PrivateChannelPrefab()
    {
        // The null parent leaves the prefab on its own, outside any canvas, and its type is
        // Individual, unlike the three public tabs.
        UIChatChannel channel = ChatChannelObject("PrivateChannel", ChannelType.Individual, null);
        LeaveClanPartsNone(channel);
        return channel.gameObject;
    }

    static GameObject MessageItemPrefab(string name)
    {
        var item = Ui(name, null).AddComponent<UIMessageItem>();
        item.btnAvatar = Button("BtnAvatar", item.transform);
        // The avatar image is the Image on the avatar button's own object, not a separate child.
        item.imgAvatar = item.btnAvatar.GetComponent<Image>();
        item.txtName = Label("TextName", item.transform);
        item.txtMessage = Label("TextMessage", item.transform);
        // The emotion image starts hidden.
        item.imgEmotion = Ui("ImageEmotion", item.transform, false).AddComponent<Image>();
        return item.gameObject;
    }

    static GameObject PlayWithMeItemPrefab()
    {
        var item = Ui("PlayWithMeItem", null).AddComponent<UIPlayWithMeItem>();
        item.txtName = Label("TextName", item.transform);
        item.txtBet = Label("TextBet", item.transform);
        item.imgBetType = Ui("ImageBetType", item.transform).AddComponent<ImageChange>();
        item.imgBetType.gameObject.AddComponent<Image>();
        // Two sprites for the bet-type image to switch between.
        item.imgBetType.listSprite = Sprites(2).ToArray();
        item.objClosed = Ui("Closed", item.transform, false);
        item.btnPlay = Button("BtnPlay", item.transform);
        return item.gameObject;
    }

    static GameObject ClanAidItemPrefab()
    {
        var item = Ui("ClanAidItem", null).AddComponent<UIClanAidItem>();
        item.txtName = Label("TextName", item.transform);
        item.imgAidType = Ui("ImageAidType", item.transform).AddComponent<ImageChange>();
        item.imgAidType.gameObject.AddComponent<Image>();
        // The sprite count follows the number of values in Clan.ClanAidType, so the image has one
        // sprite slot per aid type.
        item.imgAidType.listSprite = Sprites(System.Enum.GetValues(typeof(Clan.ClanAidType)).Length).ToArray();
        return item.gameObject;
    }

    static GameObject ChatHeadItemPrefab()
    {
        var head = Ui("ChatHeadItem", null).AddComponent<UIChatHeadItem>();
        // The head's Toggle sits on its own object; this prefab sets no group on it.
        head.toggle = head.gameObject.AddComponent<Toggle>();
        head.btnOpen = Button("BtnOpen", head.transform);
        head.imgAvatar = head.btnOpen.GetComponent<Image>();
        head.txtName = Label("TextName", head.transform);
        // The Friend and NewMessage markers both start hidden.
        head.objFriend = Ui("Friend", head.transform, false);
        head.objNewMessage = Ui("NewMessage", head.transform, false);
        head.btnClose = Button("BtnClose", head.transform);
        return head.gameObject;
    }

    // A friend's profile: the panel that slides down in the world, and the popup.
    static void FriendProfiles(Transform canvas)
    {
        // The view lives in the world, not under the canvas, and starts at y = 20.
        var view = new GameObject("ProfileFriendView").AddComponent<ProfileFriendView>();
        view.transform.position = new Vector3(0, 20, 0);
        // SetParent with false keeps the avatar's local position at zero under the view.
        view.avata = new GameObject("Avatar").AddComponent<SpriteRenderer>();
        view.avata.transform.SetParent(view.transform, false);
        view.txtName = ProfileText("TextName", view.transform);
        view.txtHighWave = ProfileText("TextHighWave", view.transform);
        view.txtLevel = ProfileText("TextLevel", view.transform);
        view.txtLimit = ProfileText("TextLimit", view.transform);
        view.txtPower = ProfileText("TextPower", view.transform);
        view.txtCombatPower = ProfileText("TextCombatPower", view.transform);
        view.bestSpaceship = new GameObject("BestSpaceship").AddComponent<ImageChange>();
        view.bestSpaceship.transform.SetParent(view.transform, false);
        view.bestSpaceship.gameObject.AddComponent<SpriteRenderer>();
        view.bestSpaceship.listSprite = Sprites(ProfileShips).ToArray();
        // The close button gets a BoxCollider2D so it can be hit in the world, but no
        // SpriteRenderer.
        view.btnClose = new GameObject("BtnCloseProfile").AddComponent<EventClickButton>();
        view.btnClose.transform.SetParent(view.transform, false);
        view.btnClose.gameObject.AddComponent<BoxCollider2D>();

        // The popup is under the canvas and starts hidden.
        var popup = Ui("UIProfileFriend", canvas, false).AddComponent<UIProfileFriend>();
        Transform t = popup.transform;
        popup.imgAvatar = Ui("ImageAvatar", t).AddComponent<Image>();
        popup.txtName = Label("TextName", t);
        popup.txtCampaign = Label("TextCampaign", t);
        popup.txtEndless = Label("TextEndless", t);
        popup.imgSpaceship = Ui("ImageSpaceship", t).AddComponent<Image>();
        popup.txtLimit = Label("TextLimit", t);
        popup.txtPower = Label("TextPower", t);
        popup.txtCombat = Label("TextCombat", t);
        popup.btnClose = Button("BtnClose", t);
        // The list takes Sprites' result without ToArray, unlike the view's listSprite above.
        popup.listSpaceship = Sprites(ProfileShips);
    }

    /// <summary>
    /// Makes a world TextMesh; SetParent with false places it at its parent's origin.
    /// </summary>
    static TextMesh ProfileText(string name, Transform parent)
    {
        var text = new GameObject(name).AddComponent<TextMesh>();
        text.transform.SetParent(parent, false);
        return text;
    }
}
