// What the player does after a PvP match it came to from the chat: back to the chat, or the same match again.
public class InGameChatManager : Singleton<InGameChatManager>
{
	// The match was joined from a chat channel, where the player goes back after it.
	public bool IsGoChatAfterMatch()
	{
		return ItemManager.fromChat;
	}

	// The match is a replay of the last one, with the same opponent.
	public bool IsReplayAfterMatch()
	{
		return ItemManager.isReplayPvP;
	}
}
