using System;
using System.Collections;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Newtonsoft.Json;
using UnityEngine;

// Runs a PvP match's flow over Photon, from the waiting room to the game scene. Each player puts its data in its
// Photon properties, and the room's scene part (PvPRoomMonoBehaviour) is shown the players as their data comes.
// Once the room is full, the master client makes the level data and sends it to all; each player then counts down,
// takes the bet and goes to the game scene. A player leaving before that stops the countdown.
public class PvPGameFlowHandler : TSingleton<PvPGameFlowHandler>
{
	public const int START_GAME_DELAY_SECONDS = 3;

	private const string PLAYER_DATA_KEY = "pvpPlayerData";
	private const byte SYNC_LEVEL_DATA_EVENT = 1;

	private bool isRoomLoaded;
	private bool isAllPlayerJoined;
	private Action onLeftRoom;
	private Coroutine startGameCountdown;

	public PvPGameConfig Config { get; private set; }

	public PVPController PVPController { get; } = new PVPController();

	private PvPRoomMonoBehaviour CurrentRoom
	{
		get
		{
			return FindObjectOfType<PvPRoomMonoBehaviour>();
		}
	}

	private void Awake()
	{
		PhotonNetwork.OnEventCall += OnPhotonEvent;
	}

	private void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= OnPhotonEvent;
	}

	// LoadRoomCompleted: the room's scene is ready, and the local player's data (from the room) goes to the Photon
	// room, now or when joined. RoomDataChange: the local player's changed data goes to the room.
	public void FireGameEvent(PvPSyncDataCode code, PvPPlayerData playerData = null)
	{
		switch (code)
		{
		case PvPSyncDataCode.LoadRoomCompleted:
			PvPRoomMonoBehaviour room = CurrentRoom;
			if (room != null)
			{
				isRoomLoaded = true;
				SendLocalPlayerData(room.InitLocalPlayerData());
				RefreshPlayers();
			}
			break;
		case PvPSyncDataCode.RoomDataChange:
			SendLocalPlayerData(playerData);
			break;
		}
	}

	// Leaves the Photon room, if in one; onLeft runs once it has left.
	public void LeaveRoom(Action onLeft = null)
	{
		ResetRoomFlow();
		PVPController.SetPlayers(new PvPPlayerData[0]);
		if (!PhotonNetwork.inRoom)
		{
			if (onLeft != null)
			{
				onLeft();
			}
			return;
		}
		onLeftRoom = onLeft;
		PhotonNetwork.LeaveRoom();
		Hashtable noData = new Hashtable();
		noData[PLAYER_DATA_KEY] = null;
		PhotonNetwork.player.SetCustomProperties(noData);
	}

	private void SendLocalPlayerData(PvPPlayerData playerData)
	{
		if (playerData == null)
		{
			return;
		}
		Hashtable properties = new Hashtable();
		properties[PLAYER_DATA_KEY] = JsonConvert.SerializeObject(playerData);
		PhotonNetwork.player.SetCustomProperties(properties);
	}

	private static PvPPlayerData ReadPlayerData(PhotonPlayer player)
	{
		string json = player.CustomProperties[PLAYER_DATA_KEY] as string;
		return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<PvPPlayerData>(json);
	}

	// Shows the room's players (null for one whose data has not come yet); when the room turns full, the master
	// client sends the level data, and when it no longer is, the countdown stops.
	private void RefreshPlayers()
	{
		if (!PhotonNetwork.inRoom)
		{
			return;
		}
		PvPPlayerData[] players = PhotonNetwork.playerList.OrderBy(p => p.IsLocal ? 0 : 1).Select(ReadPlayerData).ToArray();
		PVPController.SetPlayers(players);

		PvPRoomMonoBehaviour room = CurrentRoom;
		if (!isRoomLoaded || room == null)
		{
			return;
		}
		room.OnSomePlayerDataChangeEvent(players, DataIn.Room);

		bool allJoined = PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers && players.All(p => p != null);
		if (allJoined && !isAllPlayerJoined)
		{
			isAllPlayerJoined = true;
			room.OnGameFlowEvent(PvPGameFlowEvent.AllPlayerJoinedRoomDone);
			if (PhotonNetwork.isMasterClient)
			{
				PhotonNetwork.RaiseEvent(SYNC_LEVEL_DATA_EVENT, room.CreateLevelData(), true, new RaiseEventOptions { Receivers = ReceiverGroup.All });
			}
		}
		else if (!allJoined && isAllPlayerJoined)
		{
			isAllPlayerJoined = false;
			if (startGameCountdown != null)
			{
				StopCoroutine(startGameCountdown);
				startGameCountdown = null;
			}
			room.OnDelayCountdownTick(-1);
		}
	}

	private void OnPhotonEvent(byte eventCode, object content, int senderId)
	{
		PvPRoomMonoBehaviour room = CurrentRoom;
		if (eventCode != SYNC_LEVEL_DATA_EVENT || !isRoomLoaded || !isAllPlayerJoined || room == null)
		{
			return;
		}
		room.OnReceivedSyncLevelDataEvent((string)content);
		if (startGameCountdown != null)
		{
			StopCoroutine(startGameCountdown);
		}
		startGameCountdown = StartCoroutine(StartGameCountdown());
	}

	private IEnumerator StartGameCountdown()
	{
		for (int remainSeconds = START_GAME_DELAY_SECONDS; remainSeconds > 0; remainSeconds--)
		{
			PvPRoomMonoBehaviour counting = CurrentRoom;
			if (counting != null)
			{
				counting.OnDelayCountdownTick(remainSeconds);
			}
			yield return new WaitForSeconds(1f);
		}
		startGameCountdown = null;
		PvPRoomMonoBehaviour room = CurrentRoom;
		if (room == null)
		{
			yield break;
		}
		isRoomLoaded = false;
		isAllPlayerJoined = false;
		if (Config.bet > 0)
		{
			room.OnSubOrAddBetEvent(-Config.bet, Config.betType);
		}
		room.OnGameFlowEvent(PvPGameFlowEvent.StartLoadingGameScene);
	}

	private void ResetRoomFlow()
	{
		isRoomLoaded = false;
		isAllPlayerJoined = false;
		if (startGameCountdown != null)
		{
			StopCoroutine(startGameCountdown);
			startGameCountdown = null;
		}
	}

	// Photon's callbacks.

	private void OnJoinedRoom()
	{
		RefreshPlayers();
	}

	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		RefreshPlayers();
	}

	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		RefreshPlayers();
	}

	private void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		RefreshPlayers();
	}

	private void OnLeftRoom()
	{
		Action onLeft = onLeftRoom;
		onLeftRoom = null;
		if (onLeft != null)
		{
			onLeft();
		}
	}

	private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		PvPRoomMonoBehaviour room = CurrentRoom;
		if (isRoomLoaded && room != null)
		{
			ResetRoomFlow();
			room.OnGameFlowEvent(PvPGameFlowEvent.JoinRoomFailed);
		}
	}

	private void OnDisconnectedFromPhoton()
	{
		PvPRoomMonoBehaviour room = CurrentRoom;
		bool wasInRoomFlow = isRoomLoaded;
		ResetRoomFlow();
		if (wasInRoomFlow && room != null)
		{
			room.OnGameFlowEvent(PvPGameFlowEvent.Disconnected);
		}
	}
}
