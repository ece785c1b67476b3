using ExitGames.Client.Photon.Chat;

// A player's status in the chat, as their friends see it: the chat's own status numbers.
public enum ChatUserState
{
	Online = ChatUserStatus.Online
}
