/*
 * Builds the save with SyncDataUtil.GetAllPlayerPrefData when Request is called and posts it; a
 * reply with status 0 stores the server's sync counter in the syncCounter pref.
 */
using AbiClientLib.Request;

// Uploads the player's save to the game server.
public class SendSyncDataBehaviour : RequestBehaviour<SendSyncDataRequest, SendSyncDataResponse>
{
	public void Request(string userId, bool isAuto)
	{
		SendSyncDataRequest request = new SendSyncDataRequest();
		request.userId = userId;
		request.isAuto = isAuto;
		request.data = SyncDataUtil.GetAllPlayerPrefData();
		PostRequest(request);
	}

	public override void Process(SendSyncDataResponse data)
	{
		// A null reply or any status other than 0 leaves the stored syncCounter as it was.
		if (data != null && data.status == 0)
		{
			UnityEngine.PlayerPrefs.SetInt("syncCounter", data.syncCounter);
		}
	}
}

public class SendSyncDataRequest
{
	public string userId;

	public bool isAuto;

	public SyncData data;
}

public class SendSyncDataResponse
{
	public int status;

	public int syncCounter;
}
