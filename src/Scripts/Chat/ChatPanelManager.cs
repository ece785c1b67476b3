using UnityEngine.UI;

// The chat panel, shown once the chat is connected: its channel tabs (one of them on at a time) and the channels.
public class ChatPanelManager : SingletonPopup<ChatPanelManager>
{
    public ToggleGroup chatToggleGroup;
    public UIChannelManager channelManager;

    // Shows the panel; its channel manager joins the default channels and gives each its tab.
    public void Show()
    {
        base.Show(null, false, null);
        channelManager.LoadStart();
    }

    public void OnHideClick()
    {
        Hide();
    }
}
