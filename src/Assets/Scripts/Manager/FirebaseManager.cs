using System;
using UnityEngine;

// The leaderboard kept on Firebase, which the game server now holds: its top 30 is read before the leaderboard opens.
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
}
