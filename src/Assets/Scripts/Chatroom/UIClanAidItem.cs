using UnityEngine.UI;

// A clan mate's request for aid in the clan channel: who asks, and for which aid.
public class UIClanAidItem : UIMessageBase
{
    public Text txtName;
    public ImageChange imgAidType;
    public ClanAidData data;

    public void SetAdapter(ChatUserData user, ClanAidData aidData, ChannelData channel, bool isOtherUser)
    {
        info = user;
        data = aidData;
        // The request's own name is shown, and the sender's name only when the request has none.
        txtName.text = string.IsNullOrEmpty(aidData.name) ? user.name : aidData.name;
        // The aid type's number picks the image.
        imgAidType.ChangeImageUI((int)aidData.type, false);
    }
}
