/*
 * Keeps a persistent singleton that picks six daily quests, one per category (campaign, boss,
 * endless, PvP, other, social), and tracks progress on each in static fields that are mirrored to
 * PlayerPrefs. ActiveDailyQuest runs StartCheck, which uses the stored year and flags to assign a
 * fixed default set, roll a random set, or reload the saved ids and progress. Gameplay code
 * reports progress through UpdateData, which compares it with the require value of the matching
 * LoadDataJson entry and raises a claim flag for that slot. Slots 1 to 6 in the PREF_ITEM_QUEST_*
 * keys map to the six categories in that order.
 */
using LitJson;
using System;
using UnityEngine;

public class DailyQuestManager : MonoBehaviour
{
	public static DailyQuestManager instance;

	/// <summary>
	/// Each *_Quest field holds a quest id that is also a 1-based position in
	/// LoadDataJson.instance.listDailyQuest, so id 8 reads element 7; the matching *_Value field
	/// holds progress for that slot.
	/// </summary>
	public static int campain_Quest;

	public static int campain_Value;

	public static int boss_Quest;

	public static int boss_Value;

	public static int endless_Quest;

	public static int endless_Value;

	public static int pvp_Quest;

	public static int pvp_Value;

	public static int other_Quest;

	public static int other_Value;

	public static int social_Quest;

	public static int social_Value;

	public static bool isGoSpin;

	public static bool isGoBoss;

	public static bool isGoEndless;

	public static bool isGoInvite;

	public static bool isGoVideo;

	public static bool isGoChest;

	public static bool isGoMiniship;

	public static bool isGoChat;

	public static bool isGoBossWorld;

	/// <summary>
	/// Start point for the playtime that CheckTimePlay measures; it stays default(DateTime) until
	/// SetTimePlay runs.
	/// </summary>
	public static DateTime timePlay;

	public TimeSpan countPlay;

	public static int countPVPWin;

	private DateTime UtcNow;

	private void Awake()
	{
		// Survives scene loads, so the static quest state and the timePlay start point carry
		// across scenes.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		instance = this;
		timePlay = default(DateTime);
		countPlay = default(TimeSpan);
	}

	private void Start()
	{
		// Delays the clock read by two seconds after Start.
		Invoke("SetTimePlay", 2f);
	}

	private void SetTimePlay()
	{
		timePlay = TimeFromToGoogle.Instance.Now();
	}

	public void ActiveDailyQuest()
	{
		// A stored DayNew of 0 skips the whole check.
		if (PlayerPrefs.GetInt("DayNew", 0) != 0)
		{
			StartCheck();
		}
	}

	private void SetListDefaultQuest()
	{
		campain_Quest = 0;
		campain_Value = 0;
		boss_Quest = 0;
		boss_Value = 0;
		endless_Quest = 0;
		endless_Value = 0;
		pvp_Quest = 0;
		pvp_Value = 0;
		other_Quest = 0;
		other_Value = 0;
		social_Quest = 0;
		social_Value = 0;
		// Clears the milestone flags at 1, 3 and 5 that GetNotifiCation checks.
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 1.ToString(), 0);
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 3.ToString(), 0);
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 5.ToString(), 0);
		// Resets progress and the claim flag for all six slots, so yesterday's completed quests
		// are no longer claimable.
		for (int i = 1; i <= 6; i++)
		{
			PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + i.ToString(), 0);
			PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + i.ToString(), 0);
		}
		// Fixed first set, one id from each category range used by StartNew.
		campain_Quest = 1;
		boss_Quest = 8;
		endless_Quest = 16;
		pvp_Quest = 22;
		other_Quest = 29;
		social_Quest = 37;
		SetAnalyticQuest();
		// Marks today's set as assigned, so the next StartCheck in the same year reloads it
		// instead of choosing again.
		PlayerPrefs.SetInt("IsNewDailyQuest1", 1);
	}

	private void SetAnalyticQuest()
	{
		AnalysticManager.Instance.DailyTask(campain_Quest);
		AnalysticManager.Instance.DailyTask(boss_Quest);
		AnalysticManager.Instance.DailyTask(endless_Quest);
		AnalysticManager.Instance.DailyTask(pvp_Quest);
		AnalysticManager.Instance.DailyTask(other_Quest);
		AnalysticManager.Instance.DailyTask(social_Quest);
	}

	/// <summary>
	/// Maps a three-letter English month abbreviation to 1 to 12; any other string returns 10.
	/// </summary>
	public int setMonth(string month)
	{
		switch (month)
		{
		case "Jan":
			return 1;
		case "Feb":
			return 2;
		case "Mar":
			return 3;
		case "Apr":
			return 4;
		case "May":
			return 5;
		case "Jun":
			return 6;
		case "Jul":
			return 7;
		case "Aug":
			return 8;
		case "Sep":
			return 9;
		case "Oct":
			return 10;
		case "Nov":
			return 11;
		case "Dec":
			return 12;
		default:
			return 10;
		}
	}

	private void StartCheck()
	{
		// Three outcomes: same stored year reuses or creates today's set, a later year stores the
		// new year and rolls a fresh set, and an earlier year changes nothing.
		if (TimeFromToGoogle.Instance.Now().Year == PlayerPrefs.GetInt("YearNew", 0))
		{
			if (PlayerPrefs.GetInt("IsNewDailyQuest1", 0) == 0)
			{
				// With no recorded play days the fixed default set is used; otherwise a random set
				// is rolled.
				if (ItemManager.Instance.GetDayTotalPlay() == 0)
				{
					SetListDefaultQuest();
					Debug.Log("Default");
				}
				else
				{
					StartNew();
					Debug.Log("Renew");
				}
			}
			else
			{
				GetCurrentValue();
				Debug.Log("Current");
			}
		}
		else if (TimeFromToGoogle.Instance.Now().Year > PlayerPrefs.GetInt("YearNew", 0))
		{
			// Clearing DayNew here makes later ActiveDailyQuest calls skip StartCheck until DayNew
			// is set to nonzero again.
			PlayerPrefs.SetInt("DayNew", 0);
			PlayerPrefs.SetInt("YearNew", TimeFromToGoogle.Instance.Now().Year);
			StartNew();
		}
	}

	private void StartNew()
	{
		campain_Quest = 0;
		campain_Value = 0;
		boss_Quest = 0;
		boss_Value = 0;
		endless_Quest = 0;
		endless_Value = 0;
		pvp_Quest = 0;
		pvp_Value = 0;
		other_Quest = 0;
		other_Value = 0;
		social_Quest = 0;
		social_Value = 0;
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 1.ToString(), 0);
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 3.ToString(), 0);
		PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 5.ToString(), 0);
		for (int i = 1; i <= 6; i++)
		{
			PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + i.ToString(), 0);
			PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + i.ToString(), 0);
		}
		// UnityEngine.Random.Range with int arguments excludes the upper bound, so campaign ids
		// are 1 to 7 and boss ids 8 to 14.
		int questId = UnityEngine.Random.Range(1, 8);
		campain_Quest = questId;
		questId = UnityEngine.Random.Range(8, 15);
		if (!GAMESTATE.isBossWorld)
		{
			// Outside boss world, id 12 is rerolled, and so is 13 when no clan name is stored. A
			// reroll that lands on 13 without a clan becomes 10, which ends the loop.
			while (questId == 12 || (questId == 13 && PlayerPrefs.GetString("ClanName") == string.Empty))
			{
				questId = UnityEngine.Random.Range(8, 15);
				if (questId == 13 && PlayerPrefs.GetString("ClanName") == string.Empty)
				{
					questId = 10;
				}
			}
		}
		else if (GAMESTATE.bossWorld.currHp > 0)
		{
			// In boss world with the boss still alive, the boss quest is forced to 12; otherwise
			// the first roll is kept.
			questId = 12;
		}
		boss_Quest = questId;
		// Id 15 can be picked only while some endless milestone is unreached; otherwise the range
		// is 16 to 20.
		if (EndlessLevelGenerator.Instance.IsReachAllMileStone())
		{
			questId = UnityEngine.Random.Range(16, 21);
		}
		else
		{
			questId = UnityEngine.Random.Range(15, 21);
		}
		endless_Quest = questId;
		// PvP ids are 21 to 27 and other ids 28 to 33.
		questId = UnityEngine.Random.Range(21, 28);
		pvp_Quest = questId;
		questId = UnityEngine.Random.Range(28, 34);
		other_Quest = questId;
		questId = UnityEngine.Random.Range(34, 45);
		// Rerolls social ids 34 to 44 until CheckQuest accepts one. Ids 35, 36, 37, 40 and 44
		// always pass, so the loop ends.
		while (!CheckQuest(questId))
		{
			questId = UnityEngine.Random.Range(34, 45);
		}
		social_Quest = questId;
		SetAnalyticQuest();
		PlayerPrefs.SetInt("IsNewDailyQuest1", 1);
	}

	/// <summary>
	/// Rejects social quests the player has already done or cannot do: 34, 41, 42 and 43 once their
	/// PlayerPrefs flag is 1, 39 without a clan, and 38 when a clan exists or the level is below
	/// 20.
	/// </summary>
	private bool CheckQuest(int idQuest)
	{
		if (PlayerPrefs.GetInt("LikeFacebookFanpage", 0) == 1 && idQuest == 34)
		{
			return false;
		}
		if (PlayerPrefs.GetInt("JoinFacebookGroup", 0) == 1 && idQuest == 41)
		{
			return false;
		}
		if (PlayerPrefs.GetInt("SubcribeYoutube", 0) == 1 && idQuest == 42)
		{
			return false;
		}
		if (PlayerPrefs.GetInt("RateGameStore", 0) == 1 && idQuest == 43)
		{
			return false;
		}
		if (PlayerPrefs.GetString("ClanName") == string.Empty && idQuest == 39)
		{
			return false;
		}
		if ((PlayerPrefs.GetString("ClanName") != string.Empty || DecodeData.Get(GAMESTATE.LEVEL, 0) < 20) && idQuest == 38)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stores the six current quest ids, which GetCurrentValue later reads back. StartNew and
	/// SetListDefaultQuest do not call this.
	/// </summary>
	public static void SavePrefCurrent()
	{
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 1.ToString(), campain_Quest);
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 2.ToString(), boss_Quest);
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 3.ToString(), endless_Quest);
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 4.ToString(), pvp_Quest);
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 5.ToString(), other_Quest);
		PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 6.ToString(), social_Quest);
	}

	/// <summary>
	/// Restores ids and progress from PlayerPrefs; a missing key reads as 0.
	/// </summary>
	public static void GetCurrentValue()
	{
		campain_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 1.ToString());
		campain_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 1.ToString());
		boss_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 2.ToString());
		boss_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 2.ToString());
		endless_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 3.ToString());
		endless_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 3.ToString());
		pvp_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 4.ToString());
		pvp_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 4.ToString());
		other_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 5.ToString());
		other_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 5.ToString());
		social_Quest = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + 6.ToString());
		social_Value = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 6.ToString());
	}

	/// <summary>
	/// Adds valueComplete to the slot's progress only when idQuest matches the active quest of that
	/// category and the slot's claim flag is still 0. Reaching the entry's require value sets the
	/// flag to 1, and after that further calls change nothing. Progress is saved only for a nonzero
	/// delta. LoadDataJson.instance.listDailyQuest must already be loaded, because the require
	/// value is read by index.
	/// </summary>
	public static void UpdateData(int valueComplete, TypeDailyQuest typeQuest, int idQuest)
	{
		switch (typeQuest)
		{
		case TypeDailyQuest.CAMPAIN:
			if (idQuest != campain_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 1.ToString(), 0) >= 1)
			{
				break;
			}
			campain_Value += valueComplete;
			// Example: campaign quest 3 with require 5 and progress 4; a call with 1 makes 5, and
			// the claim flag is set.
			if (campain_Value >= LoadDataJson.instance.listDailyQuest[campain_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 1.ToString(), 1);
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 1.ToString(), campain_Value);
			}
			break;
		case TypeDailyQuest.BOSS:
			if (idQuest != boss_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 2.ToString(), 0) >= 1)
			{
				break;
			}
			boss_Value += valueComplete;
			if (boss_Value >= LoadDataJson.instance.listDailyQuest[boss_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 2.ToString(), 1);
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 2.ToString(), boss_Value);
			}
			Debug.Log(boss_Value);
			break;
		case TypeDailyQuest.ENDLESS:
			if (idQuest != endless_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 3.ToString(), 0) >= 1)
			{
				break;
			}
			endless_Value += valueComplete;
			if (endless_Value >= LoadDataJson.instance.listDailyQuest[endless_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 3.ToString(), 1);
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 3.ToString(), endless_Value);
			}
			Debug.Log(endless_Value);
			break;
		case TypeDailyQuest.PVP:
			if (idQuest != pvp_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 4.ToString(), 0) >= 1)
			{
				break;
			}
			pvp_Value += valueComplete;
			if (pvp_Value >= LoadDataJson.instance.listDailyQuest[pvp_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 4.ToString(), 1);
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 4.ToString(), pvp_Value);
			}
			Debug.Log(pvp_Value);
			break;
		case TypeDailyQuest.OTHER:
			if (idQuest != other_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 5.ToString(), 0) >= 1)
			{
				break;
			}
			int progress = 0;
			// Quest 32 takes an absolute value in seconds instead of adding to the total, and is
			// measured in whole minutes. For example, 600 seconds gives progress 10, and 599 gives
			// 9.
			if (idQuest == 32)
			{
				other_Value = valueComplete;
				progress = other_Value / 60;
			}
			else
			{
				other_Value += valueComplete;
				progress = other_Value;
			}
			if (progress >= LoadDataJson.instance.listDailyQuest[other_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 5.ToString(), 1);
				// The home screen's quest notice is refreshed only when EventBackButton's type is
				// 0.
				if (EventBackButton.Instance.type == 0)
				{
					HomeController.Instance.CheckNotifiQuest();
				}
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 5.ToString(), other_Value);
			}
			Debug.Log(other_Value);
			break;
		case TypeDailyQuest.SOCIAL:
			if (idQuest != social_Quest)
			{
				break;
			}
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 6.ToString(), 0) >= 1)
			{
				break;
			}
			social_Value += valueComplete;
			if (social_Value >= LoadDataJson.instance.listDailyQuest[social_Quest - 1].require)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + 6.ToString(), 1);
				// The quest panel is reloaded only when one exists.
				if (UIDailyQuest.instance != null)
				{
					UIDailyQuest.instance.LoadDataToUI();
				}
			}
			if (valueComplete != 0)
			{
				PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + 6.ToString(), social_Value);
			}
			break;
		}
	}

	/// <summary>
	/// Returns true when any slot's claim flag equals 1. Otherwise it counts slots whose flag is
	/// above 1 and returns true when that count reaches 1, 3 or 5 and the matching
	/// PREF_CLAIM_DAILY_QUEST milestone is still 0.
	/// </summary>
	public static bool GetNotifiCation()
	{
		for (int i = 1; i <= 6; i++)
		{
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + i.ToString()) == 1)
			{
				return true;
			}
		}
		int claimedCount = 0;
		for (int j = 1; j <= 6; j++)
		{
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + j.ToString()) > 1)
			{
				claimedCount++;
			}
		}
		if (claimedCount >= 1)
		{
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 1.ToString()) == 0)
			{
				return true;
			}
		}
		if (claimedCount >= 3)
		{
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 3.ToString()) == 0)
			{
				return true;
			}
		}
		if (claimedCount >= 5)
		{
			if (PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 5.ToString()) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports elapsed seconds since timePlay as the absolute value for quest 32, capped at 600,
	/// which gives at most 10 minutes of progress.
	/// </summary>
	public void CheckTimePlay()
	{
		countPlay = TimeFromToGoogle.Instance.Now() - timePlay;
		if (countPlay.TotalSeconds >= 600.0)
		{
			UpdateData(600, TypeDailyQuest.OTHER, 32);
		}
		else
		{
			UpdateData((int)countPlay.TotalSeconds, TypeDailyQuest.OTHER, 32);
		}
	}
}
