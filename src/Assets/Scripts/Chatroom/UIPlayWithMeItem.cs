using Localization;
using UnityEngine;
using UnityEngine.UI;

// A "play with me" invite in a chat channel: who posted it and the bet; another player takes it with its button,
// joining its room, which closes it for everyone; once taken or canceled it shows as closed.
public class UIPlayWithMeItem : UIMessageBase
{
    public Text txtName;
    public Text txtBet;
    public ImageChange imgBetType;
    public GameObject objClosed;
    public Button btnPlay;
    public PWMData data;

    private ChannelData channel;
    private bool isPrivateChannel;

    private void Awake()
    {
        btnPlay.onClick.AddListener(ClickPlay);
    }

    public void SetAdapter(ChatUserData user, PWMData pwmData, ChannelData channel, bool isOtherUser, bool isPrivateChannel)
    {
        info = user;
        data = pwmData;
        this.channel = channel;
        this.isPrivateChannel = isPrivateChannel;
        txtName.text = user.name;
        // "n0" groups thousands with no decimals, in the current culture's format. For example,
        // 1500000 shows as "1,500,000" with English settings.
        txtBet.text = pwmData.bet.ToString("n0");
        imgBetType.ChangeImageUI((int)pwmData.betType, false);
        // A reused item is reset to open; only DisablePWM closes it.
        objClosed.SetActive(false);
        // Only other players get the button, so nobody can take their own invite.
        btnPlay.gameObject.SetActive(isOtherUser);
    }

    public void DisablePWM()
    {
        objClosed.SetActive(true);
        btnPlay.gameObject.SetActive(false);
    }

    // Takes the invite, with the bet checked as its poster's was: joins its room by its code, and tells the channel.
    private void ClickPlay()
    {
        // A bet type other than Gold or Crystal is not checked.
        if ((data.betType == BetType.Gold && !GoldInapp.Instance.CheckGold(data.bet)) || (data.betType == BetType.Crystal && !GoldInapp.Instance.CheckCrystal(data.bet)))
        {
            DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(data.betType == BetType.Gold ? LocalizationKey.msg_not_enough_gold : LocalizationKey.msg_not_enough_crystal), () =>
            {
                DialogInapp.Instance.Show(data.betType == BetType.Gold ? 0 : 3, true);
            });
            return;
        }
        // The config and the message are both built from the invite as it is at the time of the
        // tap.
        var config = PvPGameConfig.CreateGameConfig(2, data.bet, data.betType, data.roomCode.ToString(), PVPType.PvP1vs1Chat, 3);
        var message = new MessageData(MessageCmd.JointPWM, data.ToJson());
        TSingleton<PvPGameFlowHandler>.Instance.SetPhotoEventCallback(PVPMode.PVPSingle);
        TSingleton<PvPGameFlowHandler>.Instance.Connect((success) =>
        {
            // When connecting fails, nothing is joined or sent, and the invite stays open here.
            if (!success)
            {
                DialogConfirm.Instance.Show(TSingleton<LocalizationManager>.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
                return;
            }
            UIQuickPlay1vs1.GetQuickRoomFilter(config, ItemManager.combatPower, (roomFilter) =>
            {
                // ParsePvPRandomConfig takes config by ref and may change it, so roomFilters is
                // set after it.
                ItemManager.ParsePvPRandomConfig(ref config);
                config.roomFilters = roomFilter;
                TSingleton<PvPGameFlowHandler>.Instance.JoinRoomWithCode(config);
                // The channel is told right after the join is asked for. The message goes the same
                // way as the channel it was posted in, private or public.
                if (isPrivateChannel)
                {
                    ChatHandler.Instance.SendPrivateMessage(channel, message);
                }
                else
                {
                    ChatHandler.Instance.SendPublishMessage(channel, message);
                }
            });
        }, 3f);
    }
}
