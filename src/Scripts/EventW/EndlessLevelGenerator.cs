using UnityEngine;

// Endless mode's milestones: a boss every ten waves, the last at wave 50; the milestone the player has passed is kept in prefs.
public class EndlessLevelGenerator : TSingleton<EndlessLevelGenerator>
{
	public const int WAVES_PER_MILESTONE = 10;

	public const int MAX_MILESTONE = 5;

	public static int GetSaveMileStone
	{
		get
		{
			return PlayerPrefs.GetInt("mileStoneWave", 0);
		}
	}

	public bool IsReachAllMileStone()
	{
		return GetSaveMileStone >= MAX_MILESTONE;
	}
}
