/*
 * Every read goes through Today, which compares the stored day of year with TimeFromToGoogle's
 * clock and, on a change, zeroes all nine keys before reading; UpdateData adds each mode's gold
 * through Add, which reads the same way and caps the sum.
 */
using UnityEngine;

// The gold made today in each mode, up to 1000 each, and the daily-task tiers claimed (ClickOne..ClickFour); all start again each day.
public static class DailyTaskManager
{
	public const int MAX_GOLD_PER_MODE = 1000;

	public static int goldCampaign
	{
		get
		{
			return Today("DTCampaign");
		}
	}

	public static int goldEndless
	{
		get
		{
			return Today("DTEndless");
		}
	}

	public static int goldBoss
	{
		get
		{
			return Today("DTBoss");
		}
	}

	public static int goldPVP
	{
		get
		{
			return Today("DTPVP");
		}
	}

	public static int coutMake
	{
		get
		{
			return Today("CoutMake");
		}
		set
		{
			PlayerPrefs.SetInt("CoutMake", value);
		}
	}

	public static int GetAllGoldMake()
	{
		return goldCampaign + goldEndless + goldBoss + goldPVP;
	}

	public static void UpdateData(int campaign, int endless, int boss, int pvp)
	{
		Add("DTCampaign", campaign);
		Add("DTEndless", endless);
		Add("DTBoss", boss);
		Add("DTPVP", pvp);
	}

	private static void Add(string key, int gold)
	{
		// Example: with 900 stored, adding 250 stores 1000, not 1150.
		PlayerPrefs.SetInt(key, Mathf.Min(Today(key) + gold, MAX_GOLD_PER_MODE));
	}

	private static int Today(string key)
	{
		int day = TimeFromToGoogle.Instance.Now().DayOfYear;
		if (PlayerPrefs.GetInt("Day", 0) != day)
		{
			PlayerPrefs.SetInt("Day", day);
			// The reset happens on the first read of a new day, so an Add on that day also starts
			// from zero.
			foreach (string reset in new[] { "DTCampaign", "DTEndless", "DTBoss", "DTPVP", "CoutMake", "ClickOne", "ClickTwo", "ClickThree", "ClickFour" })
			{
				PlayerPrefs.SetInt(reset, 0);
			}
		}
		return PlayerPrefs.GetInt(key, 0);
	}
}
