using System.Collections;
using UnityEngine;

// Endless mode's milestones: a boss every ten waves, the last at wave 50; the milestone the player has passed is kept in prefs.
// A run's bosses passed (each by its campaign level) pay gold at the end; a run saved in pause goes on from its wave.
public class EndlessLevelGenerator : TSingleton<EndlessLevelGenerator>
{
	public const int WAVES_PER_MILESTONE = 10;

	public const int MAX_MILESTONE = 5;

	public ArrayList PassedBosses { get; private set; } = new ArrayList();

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

	// Keeps the highest wave passed and the milestone it reaches; the run (its wave and the seconds played) goes to the
	// endless leaderboard, whose top comes back.
	public static void SaveHighestWave(int wave)
	{
		DungRequestBehaviour.mPushEndless.Request(wave, Singleton<TimeController>.Instance.timebonus);
		if (wave > PlayerPrefs.GetInt("highestEndlessWave", 0))
		{
			PlayerPrefs.SetInt("highestEndlessWave", wave);
		}
		int mileStone = Mathf.Min(wave / WAVES_PER_MILESTONE, MAX_MILESTONE);
		if (mileStone > GetSaveMileStone)
		{
			PlayerPrefs.SetInt("mileStoneWave", mileStone);
		}
	}

	// Keeps the run: the wave it is at and the bosses passed.
	public void SaveEndless()
	{
		PlayerPrefs.SetInt("EndlessWaveIndex", SingletonGame<LevelManager>.Instance.GetWave());
		string[] bosses = new string[PassedBosses.Count];
		for (int i = 0; i < bosses.Length; i++)
		{
			bosses[i] = PassedBosses[i].ToString();
		}
		PlayerPrefs.SetString("EndlessPassedBosses", string.Join(",", bosses));
	}

	// A new run: no boss passed yet.
	public void NewEndless()
	{
		PassedBosses.Clear();
	}

	// The saved run back: its bosses passed; returns the wave it was at.
	public int LoadEndless()
	{
		PassedBosses.Clear();
		foreach (string idBoss in PlayerPrefs.GetString("EndlessPassedBosses", "").Split(','))
		{
			if (idBoss != "")
			{
				PassedBosses.Add(int.Parse(idBoss));
			}
		}
		return PlayerPrefs.GetInt("EndlessWaveIndex", 1);
	}
}
