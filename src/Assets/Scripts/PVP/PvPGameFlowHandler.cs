using System;
using System.Collections;
using System.Linq;
using Localization;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Newtonsoft.Json;
using UnityEngine;

// Runs a PvP match's flow over Photon, from the waiting room to the game scene. A match starts with a quick play
// (the first room not yet full among those named after the config and its room filters) or a room made with a code;
// once in the Photon room, the waiting room's scene loads. Each player puts its data in its
// Photon properties, and the room's scene part (PvPRoomMonoBehaviour) is shown the players as their data comes.
// Once the room is full, the master client makes the level data and sends it to all; each player then counts down,
// takes the bet and goes to the game scene. A player leaving before that stops the countdown.
// A scene may hold its own room part (a clan room): it tells the handler so as it enters a room with a code, and then
// no room scene loads; the others are waited for WAIT_OPPONENT_SECONDS, after which the room part is told it timed out.
// A quick-play room's scene waits for the others as long. In the game scene, the players' data decides who won.
public class PvPGameFlowHandler : TSingleton<PvPGameFlowHandler>
{
	public const int START_GAME_DELAY_SECONDS = 3;

	// How long a room part of the scene that entered a room waits for the other players.
	public const float WAIT_OPPONENT_SECONDS = 60f;

	// The scene of the waiting room (RoomManager).
	public const string ROOM_SCENE = "PvPRoom";

	private const string PLAYER_DATA_KEY = "pvpPlayerData";
	private const byte SYNC_LEVEL_DATA_EVENT = 1;

	private bool isRoomLoaded;
	private bool isAllPlayerJoined;
	private Action onLeftRoom;
	private Coroutine startGameCountdown;
	private Coroutine waitOpponents;

	// Connect's callback, and its timeout.
	private Action<bool> onConnectDone;
	private Coroutine connectTimeout;

	// Entering a room: the quick-play room tried now (-1 for a room with a code), and the room of the last match,
	// which a quick play for another opponent passes over.
	private bool isEnteringRoom;
	private int quickRoomIndex = -1;
	private string enteringRoomName;
	private bool enteringMayCreate;
	private string lastRoomName;

	// The match being played in the game scene: when it started and ended (Time.time), whether its result is in, and
	// its players' actor numbers in the order they joined (which a team match's sides are made of).
	private bool isMatchPlaying;
	private float matchStartTime;
	private float matchEndTime;
	private int[] matchPlayerIds;

	public PvPGameConfig Config { get; private set; } = new PvPGameConfig();

	public PVPController PVPController { get; } = new PVPController();

	// How many seconds the last match took, or the one being played has taken so far.
	public int TotalMatchTime
	{
		get
		{
			// Truncated to whole seconds. It is 0 before any match.
			return (int)((isMatchPlaying ? Time.time : matchEndTime) - matchStartTime);
		}
	}

	private PvPRoomMonoBehaviour CurrentRoom
	{
		get
		{
			// Looked up on each use, and null in the game scene. RefreshPlayers uses that to tell
			// the match has left the room.
			return FindObjectOfType<PvPRoomMonoBehaviour>();
		}
	}

	private void Awake()
	{
		SetPhotoEventCallback(PVPMode.PVPSingle);
	}

	// Photon's events (the level data the master client sends) come to this handler's flow for a match of that mode.
	public void SetPhotoEventCallback(PVPMode mode)
	{
		// Removing first keeps the handler from being added twice when this is called again.
		PhotonNetwork.OnEventCall -= OnPhotonEvent;
		PhotonNetwork.OnEventCall += OnPhotonEvent;
	}

	// Connects to the Photon Cloud, if not yet: onDone(true) once connected, onDone(false) when it fails or takes
	// longer than timeoutSeconds.
	public void Connect(Action<bool> onDone, float timeoutSeconds)
	{
		// Already connected: onDone runs now and no timeout starts.
		if (PhotonNetwork.connected)
		{
			onDone(true);
			return;
		}
		// A second Connect before the first ends replaces the callback; the first one is never
		// called.
		onConnectDone = onDone;
		if (connectTimeout != null)
		{
			StopCoroutine(connectTimeout);
		}
		connectTimeout = StartCoroutine(ConnectTimeout(timeoutSeconds));
		PhotonNetwork.ConnectUsingSettings(Application.version);
	}

	private IEnumerator ConnectTimeout(float timeoutSeconds)
	{
		yield return new WaitForSeconds(timeoutSeconds);
		// Cleared first, so EndConnect does not stop the coroutine that is running it.
		connectTimeout = null;
		EndConnect(false);
	}

	private void EndConnect(bool connected)
	{
		if (connectTimeout != null)
		{
			StopCoroutine(connectTimeout);
			connectTimeout = null;
		}
		// Cleared before the call, so a callback that calls Connect again keeps its new callback.
		Action<bool> done = onConnectDone;
		onConnectDone = null;
		if (done != null)
		{
			done(connected);
		}
	}

	private void OnDestroy()
	{
		PhotonNetwork.OnEventCall -= OnPhotonEvent;
	}

	// LoadRoomCompleted: the room's scene is ready, and the local player's data (from the room) goes to the Photon
	// room, now or when joined. RoomDataChange, GameDataChange: the local player's changed data goes to the room.
	// Death: the local player is marked defeated in the room.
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
				// Only quick play waits from here. A code room waits from OnJoinedRoom when the
				// scene was loaded before the join.
				if (quickRoomIndex >= 0 && !isAllPlayerJoined && waitOpponents == null)
				{
					waitOpponents = StartCoroutine(WaitOpponents());
				}
			}
			break;
		case PvPSyncDataCode.RoomDataChange:
		case PvPSyncDataCode.GameDataChange:
			SendLocalPlayerData(playerData);
			break;
		case PvPSyncDataCode.Death:
			// PvPGameManager.playerData must be set before a Death event.
			PvPGameManager.playerData.isDefeat = true;
			SendLocalPlayerData(PvPGameManager.playerData);
			break;
		}
	}

	// Finds a match for the config: the first quick-play room for its mode, bet and room filters that is not full.
	public void QuickPlay(PvPGameConfig config)
	{
		Config = config;
		EnterQuickRoom(0);
	}

	// Makes the private room of the config's code (its password), which friends join with the code.
	public void CreateRoomWithCode(PvPGameConfig config)
	{
		Config = config;
		quickRoomIndex = -1;
		// The "Code_" prefix keeps code rooms apart from "Quick_" rooms.
		ConnectThenJoin("Code_" + config.password);
	}

	// Joins the private room of the config's code, which must be there.
	public void JoinRoomWithCode(PvPGameConfig config)
	{
		Config = config;
		quickRoomIndex = -1;
		// JoinRoom fails if no such room is there; it never makes one.
		ConnectThenJoin("Code_" + config.password, false);
	}

	// After a match: the same room again, to meet the same opponents.
	public void Replay()
	{
		string room = lastRoomName;
		// Restored after leaving, so a failed rejoin of a quick room goes on to the next index.
		int index = quickRoomIndex;
		// Set before leaving, so every send in the next room flags isReplay.
		ItemManager.isReplayPvP = true;
		LeaveRoom(() =>
		{
			quickRoomIndex = index;
			ConnectThenJoin(room);
		});
	}

	// After a match: a quick play with the config (its room filters as they are now) for another opponent.
	public void QuickPlayOther()
	{
		LeaveRoom(() =>
		{
			EnterQuickRoom(0);
		});
	}

	private void EnterQuickRoom(int index)
	{
		quickRoomIndex = index;
		string room = QuickRoomName(Config, index);
		// Passes over the last match's room: if the last was index 0, this tries 1. Names differ
		// only by index, so at most one room is skipped.
		if (room == lastRoomName)
		{
			EnterQuickRoom(index + 1);
			return;
		}
		ConnectThenJoin(room);
	}

	private static string QuickRoomName(PvPGameConfig config, int index)
	{
		// Example: "Quick_PvP1vs1_Gold_1000_1-2_0". Enum names go in, so renaming a member moves
		// its players to other rooms.
		return "Quick_" + config.pvpType + "_" + config.betType + "_" + config.bet + "_" + string.Join("-", config.roomFilters) + "_" + index;
	}

	private void ConnectThenJoin(string roomName, bool mayCreate = true)
	{
		isEnteringRoom = true;
		enteringRoomName = roomName;
		enteringMayCreate = mayCreate;
		if (PhotonNetwork.connected)
		{
			JoinEnteringRoom();
		}
		else
		{
			// The join waits for OnConnectedToMaster.
			PhotonNetwork.ConnectUsingSettings(Application.version);
		}
	}

	private void JoinEnteringRoom()
	{
		RoomOptions options = new RoomOptions();
		// Cast to byte: a maxPlayer above 255 wraps.
		options.MaxPlayers = (byte)Config.maxPlayer;
		if (enteringMayCreate)
		{
			PhotonNetwork.JoinOrCreateRoom(enteringRoomName, options, TypedLobby.Default);
		}
		else
		{
			PhotonNetwork.JoinRoom(enteringRoomName);
		}
	}

	// Leaves the Photon room, if in one; onLeft runs once it has left.
	public void LeaveRoom(Action onLeft = null)
	{
		// Reset first, so no countdown or wait timeout fires while leaving.
		ResetRoomFlow();
		// Emptied so LocalPlayer is null until the next room.
		PVPController.SetPlayers(new PvPPlayerData[0]);
		if (!PhotonNetwork.inRoom)
		{
			if (onLeft != null)
			{
				onLeft();
			}
			return;
		}
		// onLeft waits for OnLeftRoom. A second LeaveRoom before then replaces it.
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
		// Every send carries the replay flag as it is now.
		playerData.isReplay = ItemManager.isReplayPvP;
		Hashtable properties = new Hashtable();
		// Sent as JSON, which ReadPlayerData reads back.
		properties[PLAYER_DATA_KEY] = JsonConvert.SerializeObject(playerData);
		PhotonNetwork.player.SetCustomProperties(properties);
	}

	private static PvPPlayerData ReadPlayerData(PhotonPlayer player)
	{
		string json = player.CustomProperties[PLAYER_DATA_KEY] as string;
		// A missing or cleared key gives null, which counts as a player whose data has not come.
		return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<PvPPlayerData>(json);
	}

	// Shows the room's players (null for one whose data has not come yet), the local player first, then the other of
	// its pair by join (its side in a team match); when the room turns full, the master client sends the level data,
	// and when it no longer is, the countdown stops.
	private void RefreshPlayers()
	{
		if (!PhotonNetwork.inRoom)
		{
			return;
		}
		// Photon actor numbers grow as players join, so this is join order.
		PhotonPlayer[] byJoin = PhotonNetwork.playerList.OrderBy(p => p.ID).ToArray();
		// Example: ids 1, 2, 3, 4 with the local player 3 give index 2 and pair 1. The order is
		// then 3, 4, 1, 2.
		int localPair = Array.FindIndex(byJoin, p => p.IsLocal) / 2;
		PvPPlayerData[] players = byJoin.OrderBy(p => p.IsLocal ? 0 : Array.IndexOf(byJoin, p) / 2 == localPair ? 1 : 2).Select(ReadPlayerData).ToArray();
		PVPController.SetPlayers(players);

		PvPRoomMonoBehaviour room = CurrentRoom;
		// No room part means the game scene, where each update may settle the match.
		if (room == null && isMatchPlaying)
		{
			CheckMatchResult(players);
		}
		if (!isRoomLoaded || room == null)
		{
			return;
		}
		room.OnSomePlayerDataChangeEvent(players, DataIn.Room);

		// A full count is not enough: every player's data must also have come.
		bool allJoined = PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers && players.All(p => p != null);
		// The flag makes the level data go out once each time the room fills.
		if (allJoined && !isAllPlayerJoined)
		{
			isAllPlayerJoined = true;
			StopWaitingOpponents();
			room.OnGameFlowEvent(PvPGameFlowEvent.AllPlayerJoinedRoomDone);
			if (PhotonNetwork.isMasterClient)
			{
				// Sent to all, the master too, so every player starts its countdown from the same
				// event.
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
			// -1 tells the room the countdown stopped.
			room.OnDelayCountdownTick(-1);
		}
	}

	private void OnPhotonEvent(byte eventCode, object content, int senderId)
	{
		PvPRoomMonoBehaviour room = CurrentRoom;
		// Events from before the room filled or the scene loaded are dropped.
		if (eventCode != SYNC_LEVEL_DATA_EVENT || !isRoomLoaded || !isAllPlayerJoined || room == null)
		{
			return;
		}
		room.OnReceivedSyncLevelDataEvent((string)content);
		// New level data restarts the countdown.
		if (startGameCountdown != null)
		{
			StopCoroutine(startGameCountdown);
		}
		startGameCountdown = StartCoroutine(StartGameCountdown());
	}

	private IEnumerator StartGameCountdown()
	{
		int delay = Config.startDelaySeconds > 0 ? Config.startDelaySeconds : START_GAME_DELAY_SECONDS;
		for (int remainSeconds = delay; remainSeconds > 0; remainSeconds--)
		{
			// Looked up each second, since the scene may change during the countdown.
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
		// Cleared, so RefreshPlayers stops treating updates as room updates from here on.
		isRoomLoaded = false;
		isAllPlayerJoined = false;
		if (Config.bet > 0)
		{
			// The bet is passed as a negative amount.
			room.OnSubOrAddBetEvent(-Config.bet, Config.betType);
		}
		isMatchPlaying = true;
		matchStartTime = Time.time;
		// Fixed at the start. Sorted indexes 0 and 1 are team 0, and 2 and 3 are team 1.
		matchPlayerIds = PhotonNetwork.playerList.Select(p => p.ID).OrderBy(id => id).ToArray();
		room.OnGameFlowEvent(PvPGameFlowEvent.StartLoadingGameScene);
	}

	// In the game scene: the local player loses once it is defeated (its side, in a team match), and wins once every
	// opponent is defeated or gone. Teams: the first two players into the room against the last two.
	private void CheckMatchResult(PvPPlayerData[] players)
	{
		GameManager game = PvPGameMonoBehaviour.Current as GameManager;
		PvPPlayerData local = PVPController.LocalPlayer;
		// Only multiPlayer and fourPvP games are settled here.
		if (game == null || !(game.multiPlayer || game.fourPvP) || local == null)
		{
			return;
		}
		bool lost, won;
		if (game.pvpTeam)
		{
			int localTeam = Array.IndexOf(matchPlayerIds, PhotonNetwork.player.ID) / 2;
			bool[] teamDefeated = new bool[2];
			for (int team = 0; team < 2; team++)
			{
				// A player who left is absent from playerList, so a team with nobody left counts
				// as defeated, since All over nothing is true.
				teamDefeated[team] = PhotonNetwork.playerList.Where(p => Array.IndexOf(matchPlayerIds, p.ID) / 2 == team).Select(ReadPlayerData).All(d => d == null || d.isDefeat);
			}
			lost = teamDefeated[localTeam];
			won = !lost && teamDefeated[1 - localTeam];
		}
		else
		{
			lost = local.isDefeat;
			// players[0] is the local player. An opponent with no data counts as defeated.
			won = !lost && players.Skip(1).All(p => p == null || p.isDefeat);
		}
		// Neither yet: the match goes on and is checked again on the next update.
		if (!lost && !won)
		{
			return;
		}
		// Cleared first, so the result shows once.
		isMatchPlaying = false;
		matchEndTime = Time.time;
		// Two players get the 1v1 screens; any other count gets the four-player ones.
		if (Config.maxPlayer == 2)
		{
			if (won)
			{
				game.ShowWinMulti();
			}
			else
			{
				game.ShowLoseMulti();
			}
		}
		else if (won)
		{
			game.ShowWin4Multi();
		}
		else
		{
			game.ShowLose4Multi();
		}
	}

	private IEnumerator WaitOpponents()
	{
		yield return new WaitForSeconds(WAIT_OPPONENT_SECONDS);
		waitOpponents = null;
		PvPRoomMonoBehaviour room = CurrentRoom;
		// Told only if the room is still loaded and not full when the time is up.
		if (isRoomLoaded && !isAllPlayerJoined && room != null)
		{
			room.OnGameFlowEvent(PvPGameFlowEvent.WaitOptReplayTimeOut);
		}
	}

	private void StopWaitingOpponents()
	{
		if (waitOpponents != null)
		{
			StopCoroutine(waitOpponents);
			waitOpponents = null;
		}
	}

	private void ResetRoomFlow()
	{
		isRoomLoaded = false;
		isAllPlayerJoined = false;
		StopWaitingOpponents();
		if (startGameCountdown != null)
		{
			StopCoroutine(startGameCountdown);
			startGameCountdown = null;
		}
	}

	// Photon's callbacks.

	private void OnConnectedToMaster()
	{
		// Joins only when a room is being entered. EndConnect still runs after the join request.
		if (isEnteringRoom)
		{
			JoinEnteringRoom();
		}
		EndConnect(true);
	}

	private void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		if (isEnteringRoom)
		{
			isEnteringRoom = false;
			// The dialog shows only for a room being entered; a bare Connect just gets false.
			SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_check_internet));
		}
		EndConnect(false);
	}

	private void OnJoinedRoom()
	{
		// Refreshed before the room's scene loads. With no room part yet, only PVPController takes
		// the players.
		RefreshPlayers();
		if (isEnteringRoom)
		{
			isEnteringRoom = false;
			// Kept only once a join succeeds.
			lastRoomName = enteringRoomName;
			// A scene already loaded means one with its own room part, so no room scene loads and
			// the wait starts here.
			if (!isRoomLoaded)
			{
				WaitScene.Instance.LoadScene(ROOM_SCENE);
			}
			else if (!isAllPlayerJoined)
			{
				waitOpponents = StartCoroutine(WaitOpponents());
			}
		}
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
		if (isEnteringRoom)
		{
			if (quickRoomIndex >= 0)
			{
				// A full or failing quick room moves on to the next index. There is no upper
				// bound.
				EnterQuickRoom(quickRoomIndex + 1);
				return;
			}
			isEnteringRoom = false;
			// Before the room's scene: a dialog. After it: the room part is told JoinRoomFailed
			// below.
			if (!isRoomLoaded)
			{
				SingletonPopup<DialogConfirm>.Instance.Show(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.msg_join_room_failed));
				return;
			}
		}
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
		// Taken before ResetRoomFlow clears it.
		bool wasInRoomFlow = isRoomLoaded;
		ResetRoomFlow();
		if (wasInRoomFlow && room != null)
		{
			room.OnGameFlowEvent(PvPGameFlowEvent.Disconnected);
		}
	}
}
