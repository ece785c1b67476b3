using UnityEngine;
using UnityEngine.SceneManagement;

// The player's cloud save: uploaded to the game server (under the player's id, or this device's for a player with
// none yet); on the first start of an install, the save the server keeps comes back and replaces the fresh progress.
public class SavedGameManager : TSingleton<SavedGameManager>
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		if (DecodeData.Get("FirsTimeSyncData", 0) == 0)
		{
			LoadSyncData(GAMESTATE.user_id);
		}
	}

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

	// Downloads the player's save (with no player id, the last one this device sent) and applies it: the prefs take
	// the save, the kept managers reload it and the open screen is loaded again to show it. Once the server has
	// answered, this install has had its first sync, save or none.
	public void LoadSyncData(string userId)
	{
		ReadSyncDataBehaviour reader = GetComponent<ReadSyncDataBehaviour>();
		if (reader == null)
		{
			reader = gameObject.AddComponent<ReadSyncDataBehaviour>();
		}
		reader.Request(userId, GetDeviceId(), (answer) =>
		{
			if (answer == null || answer.status != 0)
			{
				return;
			}
			if (answer.data == null)
			{
				DecodeData.Set("FirsTimeSyncData", 1);
				return;
			}
			SyncDataUtil.SetAllPlayerPrefData(answer.data);
			Singleton<ItemManager>.Instance.UpdateData();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		});
	}

	public static string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
