using UnityEngine;

// The clan PvP chat's private conversation with the opponent (channel, their chat user): WaitingJoinRoom shows while
// the player waits to meet them in the clan PvP room; accepting their challenge tells them in the conversation.
public class ClanPvPPrivateMessage : MonoBehaviour
{
	public GameObject WaitingJoinRoom;

	public ChannelData channel;

	// Tells the opponent that the player took up their challenge: the bet and the code of the room joined, as the chat's
	// "joined" message that closes a challenge. With no conversation open (or the chat not connected) there is no one to tell.
	public void SenMessageAccept()
	{
		if (channel == null || !ChatHandler.Instance.IsConnected)
			return;
		PvPGameConfig config = TSingleton<PvPGameFlowHandler>.Instance.Config;
		PWMData accepted = new PWMData();
		accepted.bet = config.bet;
		accepted.betType = config.betType;
		accepted.roomCode = int.Parse(config.password);
		ChatHandler.Instance.SendPrivateMessage(channel, new MessageData(MessageCmd.JointPWM, accepted.ToJson()));
	}
}
