using System;
using UnityEngine;

// The player's id on the PvP leaderboard and in PvP rooms: made at random the first time, then kept in the prefs.
public static class FiBPvPLeaderBoard
{
	private const string USER_ID_KEY = "PvPUserId";

	public static void GetOrRandomUserId(ref string userId)
	{
		userId = PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
		if (string.IsNullOrEmpty(userId))
		{
			// "N" gives 32 hex digits with no hyphens. Stored at once, so the id stays the same on
			// later runs.
			userId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(USER_ID_KEY, userId);
		}
	}
}
