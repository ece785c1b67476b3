using System;
using UnityEngine;

// What was kept on Firebase, which the game server now holds: the leaderboard's top 30, read before the leaderboard
// opens, and the event's players and awards.
public class FirebaseManager : TSingleton<FirebaseManager>
{
	public static bool GEttop30 = true;

	public void Gettop30scorebylive(Action<bool> callback)
	{
		TestQueryLeaderboard top = GetComponent<TestQueryLeaderboard>();
		if (top == null)
		{
			top = gameObject.AddComponent<TestQueryLeaderboard>();
		}
		top.RequestLeaderBoardGlobal(callback, (error) => Debug.Log("Top 30: " + error));
	}

	// Once the event has ended: whether the player has an award to take (their place, kept in GAMESTATE.CheckClamGive).
	public void CheckGiveGift(Action<bool> callback)
	{
		DungRequestBehaviour.mGetAwardEvent.RequestAwardEvent((int award) =>
		{
			GAMESTATE.CheckClamGive = award;
			callback(award > 0);
		});
	}

	// Counts the player among the event's players: their coins and level are sent to the game server.
	public void PushcountUserPlayEvent()
	{
		DungRequestBehaviour.mPushEvent.Requestt(DecodeData.Get("coin" + GAMESTATE.nameEvent, 0), DecodeData.Get("Level" + GAMESTATE.nameEvent, 1));
	}
}
