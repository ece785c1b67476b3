// The steps of a PvP match's flow that PvPGameFlowHandler tells the room's scene part.
public enum PvPGameFlowEvent
{
	AllPlayerJoinedRoomDone,
	StartLoadingGameScene,
	WaitOptReplayTimeOut,
	JoinRoomFailed,
	Disconnected
}

// What a scene tells PvPGameFlowHandler: the room's scene is ready, or the local player's data changed.
public enum PvPSyncDataCode
{
	LoadRoomCompleted,
	RoomDataChange
}

// Where the players' data changed.
public enum DataIn
{
	Room
}
