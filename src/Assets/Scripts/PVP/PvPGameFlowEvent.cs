// The steps of a PvP match's flow that PvPGameFlowHandler tells the room's scene part.
public enum PvPGameFlowEvent
{
	AllPlayerJoinedRoomDone,
	StartLoadingGameScene,
	/// <summary>
	/// Sent once WAIT_OPPONENT_SECONDS pass with the room still not full.
	/// </summary>
	WaitOptReplayTimeOut,
	ReplayTimeOut,
	/// <summary>
	/// Sent only when the room's scene had loaded; otherwise a dialog shows instead.
	/// </summary>
	JoinRoomFailed,
	Disconnected
}

// What a scene tells PvPGameFlowHandler: the room's scene is ready, the local player's data changed (in the room or
// in the game), or the local player's ship died for good.
public enum PvPSyncDataCode
{
	LoadRoomCompleted,
	RoomDataChange,
	GameDataChange,
	Death
}

// Where the players' data changed.
public enum DataIn
{
	Room
}
