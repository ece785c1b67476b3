using System;
using System.Linq;
using UnityEngine;

// The PvP points a match wins or loses. Beating a player with more points earns more, losing to one with fewer costs
// more, and a higher league stakes more either way. A private match (played with a room code) counts nothing, and
// each further match against the same opponent on one day counts less. The PvP level follows the points: three
// stars to a medal.
public class PVPPointCalculator
{
	public const int BASE_WIN_POINT = 20;
	public const int BASE_LOSE_POINT = 15;
	// One point more, or less, for each this many points between the players.
	public const int POINT_DIFF_STEP = 25;
	// Points more for each league above the first.
	public const int LEAGUE_POINT = 2;
	public const int MIN_POINT = 5;
	public const int MAX_WIN_POINT = 40;
	public const int MAX_LOSE_POINT = 30;
	public const int POINTS_PER_LEVEL = 200;
	public const int MAX_LEVEL = 18;

	private const string OPPONENTS_KEY = "PvPOpponents";
	private const string OPPONENTS_DAY_KEY = "PvPOpponentsDay";
	private const char OPPONENT_SEPARATOR = ';';

	public static int GetLevelPvP(int pvpPoint)
	{
		// 0 to 199 points is level 1 and 200 is level 2. From 3400 on it stays 18, and negative
		// points stay at 1.
		return Mathf.Clamp(pvpPoint / POINTS_PER_LEVEL + 1, 1, MAX_LEVEL);
	}

	// Keeps that the player played this opponent today.
	public void AddOpponents(string opponentId)
	{
		if (string.IsNullOrEmpty(opponentId))
		{
			return;
		}
		// Each id goes in followed by ';'. An id holding ';' would be split and miscounted.
		PlayerPrefs.SetString(OPPONENTS_KEY, TodayOpponents() + opponentId + OPPONENT_SEPARATOR);
	}

	// How many matches the player played against this opponent today.
	public int GetPlayCountThisOpponent(string opponentId)
	{
		if (string.IsNullOrEmpty(opponentId))
		{
			return 0;
		}
		// The trailing ';' leaves an empty last part. It is never matched, since an empty id
		// returned above.
		return TodayOpponents().Split(OPPONENT_SEPARATOR).Count(id => id == opponentId);
	}

	public int GetPVP2WinPoint(bool isPrivateGame, CPRange cpRange, int ourPoint, string opponentId, int optPoint)
	{
		if (isPrivateGame)
		{
			return 0;
		}
		// With one match against this opponent already kept today the points halve, and with two
		// they are a third. Integer division, so 25 / 3 = 8.
		return WinPoint(cpRange, ourPoint, optPoint) / (1 + GetPlayCountThisOpponent(opponentId));
	}

	public int GetPVP2LosePoint(bool isPrivateGame, CPRange cpRange, int ourPoint, string opponentId, int optPoint)
	{
		if (isPrivateGame)
		{
			return 0;
		}
		return LosePoint(cpRange, ourPoint, optPoint) / (1 + GetPlayCountThisOpponent(opponentId));
	}

	// Two teams: the teams' average points, and the opponent played most today.
	public int GetPVP2Vs2WinPoint(CPRange cpRange, int[] ourPoints, string[] opponentIds, int[] optPoints)
	{
		return WinPoint(cpRange, Average(ourPoints), Average(optPoints)) / (1 + MostPlayCount(opponentIds));
	}

	public int GetPVP2Vs2LosePoint(CPRange cpRange, int[] ourPoints, string[] opponentIds, int[] optPoints)
	{
		return LosePoint(cpRange, Average(ourPoints), Average(optPoints)) / (1 + MostPlayCount(opponentIds));
	}

	// One against three: a win beats each of them; a loss is to their average.
	public int GetPVP4WinPoint(CPRange cpRange, int[] optPoints)
	{
		int ourPoint = DecodeData.Get(GAMESTATE.PVP_POINT, 0);
		// Summed over the opponents, with no repeat-opponent cut: three opponents worth 20 each
		// give 60, and none gives 0.
		return optPoints.Sum(optPoint => WinPoint(cpRange, ourPoint, optPoint));
	}

	public int GetPVP4LosePoint(CPRange cpRange, int[] optPoints)
	{
		return LosePoint(cpRange, DecodeData.Get(GAMESTATE.PVP_POINT, 0), Average(optPoints));
	}

	private static int WinPoint(CPRange cpRange, int ourPoint, int optPoint)
	{
		// The clamp comes before the league bonus, so a higher league can pass MAX_WIN_POINT.
		// Example: 1000 against 1100 gives 20 + 100 / 25 = 24. Division truncates toward zero, so
		// a 24-point gap adds nothing.
		return Mathf.Clamp(BASE_WIN_POINT + (optPoint - ourPoint) / POINT_DIFF_STEP, MIN_POINT, MAX_WIN_POINT) + LeaguePoint(cpRange);
	}

	private static int LosePoint(CPRange cpRange, int ourPoint, int optPoint)
	{
		// The mirror of WinPoint: losing at 1100 to 1000 costs 15 + 4 = 19, before the league
		// bonus.
		return Mathf.Clamp(BASE_LOSE_POINT + (ourPoint - optPoint) / POINT_DIFF_STEP, MIN_POINT, MAX_LOSE_POINT) + LeaguePoint(cpRange);
	}

	private static int LeaguePoint(CPRange cpRange)
	{
		// Two points for each step of CPRange above Range_1.
		return LEAGUE_POINT * ((int)cpRange - (int)CPRange.Range_1);
	}

	private static int Average(int[] points)
	{
		// An empty array counts as 0 points, since Average would throw on it. The result is
		// truncated.
		return points.Length == 0 ? 0 : (int)points.Average();
	}

	private int MostPlayCount(string[] opponentIds)
	{
		// An empty array gives 0, since Max would throw on it.
		return opponentIds.Length == 0 ? 0 : opponentIds.Max(id => GetPlayCountThisOpponent(id));
	}

	// The opponents played today, each followed by the separator; yesterday's are dropped.
	private static string TodayOpponents()
	{
		// Device local time, so the day turns at the device's midnight. Reading also writes the
		// prefs when the day changed.
		string today = DateTime.Now.ToString("yyyyMMdd");
		if (PlayerPrefs.GetString(OPPONENTS_DAY_KEY, string.Empty) != today)
		{
			PlayerPrefs.SetString(OPPONENTS_DAY_KEY, today);
			PlayerPrefs.SetString(OPPONENTS_KEY, string.Empty);
		}
		return PlayerPrefs.GetString(OPPONENTS_KEY, string.Empty);
	}
}
