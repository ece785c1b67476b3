using UnityEngine;

// Makes room beside the channels for the chat heads bar while there are private conversations.
public class ChatPanelScaleManager : Singleton<ChatPanelScaleManager>
{
    public RectTransform channelsRect;
    public GameObject chatHeadBar;
    public Transform chatHeadContent;
    public float fullWidth = 720f;
    public float chatHeadBarWidth = 120f;

    public void UpdateChannelSize()
    {
        // Counts children as they are now, so a removed chat head must already be gone.
        bool hasChatHeads = chatHeadContent.childCount > 0;
        chatHeadBar.SetActive(hasChatHeads);
        // With the defaults the channels are 720 wide, or 600 while the bar shows.
        channelsRect.sizeDelta = new Vector2(hasChatHeads ? fullWidth - chatHeadBarWidth : fullWidth, channelsRect.sizeDelta.y);
    }
}
