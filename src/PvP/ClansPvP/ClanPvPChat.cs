// The clan PvP chat: the private conversation with the player of the other clan that a clan PvP room is made from.
// While the room is made the waiting screen shows; the player's chat status tells their friends whether they are free.
public class ClanPvPChat : Singleton<ClanPvPChat>
{
	public ClanPvPPrivateMessage privateMessage;

	// Hides the waiting screen shown while the clan PvP room is made.
	public void HideWaiting()
	{
		UIWating.Instance.Hide();
	}

	// Sets the player's chat status, once the chat is connected.
	public void SetUserStatus(ChatUserState state)
	{
		if (ChatHandler.Instance.IsConnected)
		{
			ChatHandler.Instance.chatClient.SetOnlineStatus((int)state);
		}
	}
}
