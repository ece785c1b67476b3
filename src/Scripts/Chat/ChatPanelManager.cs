// The chat panel, shown once the chat is connected.
public class ChatPanelManager : SingletonPopup<ChatPanelManager>
{
    public void OnHideClick()
    {
        Hide();
    }
}
