using UnityEngine;
using UnityEngine.UI;

// A chat bubble: the sender's name and picture and what they said (the texts they sent in a row), or an emotion.
// Tapping another player's picture in a public channel opens a private conversation with them.
public class UIMessageItem : UIMessageBase
{
    public Text txtName;
    public Text txtMessage;
    public Image imgAvatar;
    public Image imgEmotion;
    public Button btnAvatar;

    private void Awake()
    {
        btnAvatar.onClick.AddListener(OpenPrivateChat);
    }

    public void SetAdapter(ChatUserData user, bool isOtherUser, MessageData message, bool isPrivateChannel, Sprite emotionSprite)
    {
        info = user;
        // The picture follows the message: info's fbId is replaced by the message's, even when
        // that is empty.
        info.fbId = message.fbId;
        isEmotionMsg = emotionSprite != null;
        txtName.text = user.name;
        if (!string.IsNullOrEmpty(message.fbId))
        {
            FBAvatarDownloader.Instance.DownloadAvatar(imgAvatar, message.fbId);
        }
        // Only another player's picture in a public channel can be tapped. Tapping your own would
        // open a conversation with yourself, and a private channel is already the conversation.
        btnAvatar.interactable = isOtherUser && !isPrivateChannel;
        imgEmotion.gameObject.SetActive(isEmotionMsg);
        txtMessage.gameObject.SetActive(!isEmotionMsg);
        if (isEmotionMsg)
        {
            imgEmotion.sprite = emotionSprite;
        }
        else
        {
            txtMessage.text = message.content;
        }
    }

    // Another text from the same sender, under their last one.
    public void AddChatMessage(MessageData message)
    {
        // Each text goes on its own line: "hi" and then "ok" shows as "hi\nok".
        txtMessage.text += "\n" + message.content;
    }

    private void OpenPrivateChat()
    {
        EventManager.TriggerEvent(EventName.ChatClickEvent, ChannelData.Parse(info));
    }
}
