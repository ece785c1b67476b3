using UnityEngine;

// The player's cloud save.
public class SavedGameManager : TSingleton<SavedGameManager>
{
	// Uploads the player's save, kept by the game server under the player's id.
	public void SendSyncData(string userId, bool isAuto)
	{
		SendSyncDataBehaviour sender = GetComponent<SendSyncDataBehaviour>();
		if (sender == null)
		{
			sender = gameObject.AddComponent<SendSyncDataBehaviour>();
		}
		sender.Request(userId, isAuto);
	}

	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
