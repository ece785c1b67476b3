using UnityEngine;
using UnityEngine.UI;

// A "play with me" invite in a chat channel: who posted it and the bet; once taken or canceled it shows as closed.
public class UIPlayWithMeItem : UIMessageBase
{
    public Text txtName;
    public Text txtBet;
    public ImageChange imgBetType;
    public GameObject objClosed;
    public PWMData data;

    public void SetAdapter(ChatUserData user, PWMData pwmData, ChannelData channel, bool isOtherUser, bool isPrivateChannel)
    {
        info = user;
        data = pwmData;
        txtName.text = user.name;
        txtBet.text = pwmData.bet.ToString("n0");
        imgBetType.ChangeImageUI((int)pwmData.betType, false);
        objClosed.SetActive(false);
    }

    public void DisablePWM()
    {
        objClosed.SetActive(true);
    }
}
