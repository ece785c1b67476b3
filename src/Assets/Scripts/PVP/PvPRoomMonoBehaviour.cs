using UnityEngine;

// The PvP waiting room's part in its scene. PvPGameFlowHandler asks it for the local player's data and for the level
// data, and tells it the players in the room, the level data the master client sent, the bet to take, the countdown
// to the game scene and each step of the flow.
public abstract class PvPRoomMonoBehaviour : MonoBehaviour
{
	/// <summary>
	/// Called on the master client only, once each time the room fills. Every player, the master
	/// too, then gets the string in OnReceivedSyncLevelDataEvent.
	/// </summary>
	public abstract string CreateLevelData();

	public abstract void OnSubOrAddBetEvent(int betAmount, BetType type);

	public abstract void OnReceivedSyncLevelDataEvent(string jsonLevelData);

	public abstract void OnGameFlowEvent(PvPGameFlowEvent eventType);

	public abstract void OnSomePlayerDataChangeEvent(PvPPlayerData[] listPlayerDatas, DataIn dataPlace);

	public abstract PvPPlayerData InitLocalPlayerData();

	// The seconds left before the game scene loads; -1 when the countdown stopped. A room that shows no countdown
	// leaves it as it is.
	public virtual void OnDelayCountdownTick(int remainSeconds)
	{
	}
}
