using UnityEngine;
using UnityEngine.UI;

// A private conversation's chat head: the other user's name and picture, whether they are a friend, and a mark
// while a message from them is unread. Tapping it opens the conversation; its close button closes it.
public class UIChatHeadItem : MonoBehaviour
{
    public Toggle toggle;
    public Text txtName;
    public Image imgAvatar;
    public GameObject objFriend;
    public GameObject objNewMessage;
    public Button btnOpen;
    public Button btnClose;
    public ChatUserData userData;

    /// <summary>
    /// The handlers read userData when clicked, not when added, so a head that SetData gives to
    /// another user opens and closes that user's conversation.
    /// </summary>
    private void Awake()
    {
        btnOpen.onClick.AddListener(() => EventManager.TriggerEvent(EventName.ChatClickEvent, ChannelData.Parse(userData)));
        btnClose.onClick.AddListener(() => EventManager.TriggerEvent(EventName.DeleteChatConversationEvent, ChannelData.Parse(userData)));
    }

    private void OnEnable()
    {
        // Subscribed only while enabled: a head that is hidden when its channel becomes active
        // keeps its unread mark.
        EventManager.AddListener(EventName.ActivePrivateChannel, OnActiveChannel);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventName.ActivePrivateChannel, OnActiveChannel);
    }

    public void SetData(ChatUserData user, bool isFriend)
    {
        userData = user;
        txtName.text = user.name;
        objFriend.SetActive(isFriend);
        if (!string.IsNullOrEmpty(user.fbId))
        {
            FBAvatarDownloader.Instance.DownloadAvatar(imgAvatar, user.fbId);
        }
    }

    public void SetToggleGroup(ToggleGroup group)
    {
        toggle.group = group;
    }

    public void SetToggleState(bool isOn)
    {
        toggle.isOn = isOn;
    }

    // Puts the head first; with a new message from the user, marks it unread.
    public void MoveToTop(bool hasNewMessage)
    {
        transform.SetAsFirstSibling();
        objNewMessage.SetActive(hasNewMessage);
    }

    // The conversation's tab was switched: it is being read.
    private void OnActiveChannel(object channelId)
    {
        // userData is null until SetData runs. The mark clears only when channelId equals the
        // user's id in both type and value, since Equals compares boxed objects.
        if (userData != null && userData.id.Equals(channelId))
        {
            objNewMessage.SetActive(false);
        }
    }
}
