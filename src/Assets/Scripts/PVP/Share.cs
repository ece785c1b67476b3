using UnityEngine;

// Shares a screenshot of the game with a text through the device's share sheet. Sharing is the device's service,
// not rebuilt: the text shared is logged.
public class Share : Singleton<Share>
{
	/// <summary>
	/// RoomManager and ArenaLeaderBoard pass a room code or ranking text.
	/// </summary>
	public void ShareScreenshotWithText(string text)
	{
		Debug.Log("Share: " + text);
	}
}
