using UnityEngine;

// The player's cloud save.
public class SavedGameManager : TSingleton<SavedGameManager>
{
	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
