using System;
using AbiClientLib.Request;

// Downloads the save the game server keeps for the player, or, with no player id, the last one this device sent.
public class ReadSyncDataBehaviour : RequestBehaviour<ReadSyncDataRequest, ReadSyncDataResponse>
{
	private Action<ReadSyncDataResponse> callback;

	public void Request(string userId, string deviceId, Action<ReadSyncDataResponse> callback)
	{
		this.callback = callback;
		ReadSyncDataRequest request = new ReadSyncDataRequest();
		request.userId = userId;
		request.deviceId = deviceId;
		PostRequest(request);
	}

	public override void Process(ReadSyncDataResponse data)
	{
		callback(data);
	}

	public override void OnError(string error)
	{
		base.OnError(error);
		callback(null);
	}
}

public class ReadSyncDataRequest
{
	public string userId;

	public string deviceId;
}

public class ReadSyncDataResponse
{
	public int status;

	public int syncCounter;

	public SyncData data;
}
