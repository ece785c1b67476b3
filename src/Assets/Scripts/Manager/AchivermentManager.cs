using System.Collections;
using LitJson;
using UnityEngine;

// The player's achievements: the counters the game raises, kept in prefs, and the table of their six tiers.
public class AchivermentManager : Singleton<AchivermentManager>
{
	public static int timesVictoryCampaign;

	public static int levelPassCampaignMode;

	public static int timesKillboss;

	public static int coutChickenKill;

	public static int timesPlayEndless;

	public static int maxStagePassEndless;

	public static int timesPlayPVP;

	public static int timeWinPVPConsecutive;

	public static int timesRollLuckySpin;

	public static int coutBoosterUse;

	public static int collectQuestItem;

	public static int timeJoinTournament;

	public static int timeJoinEvent;

	public static int getClanPoint;

	public static int donateToClan;

	private static readonly string[] counters =
	{
		"timesVictoryCampaign", "levelPassCampaignMode", "timesKillboss", "coutChickenKill", "timesPlayEndless", "maxStagePassEndless",
		"timesPlayPVP", "timeWinPVPConsecutive", "timesRollLuckySpin", "coutBoosterUse", "collectQuestItem", "timeJoinTournament",
		"timeJoinEvent", "getClanPoint", "donateToClan"
	};

	private JsonData table;

	// Made at the game's start and kept, so that the counters are read before anything raises them.
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		for (int i = 0; i < counters.Length; i++)
		{
			typeof(AchivermentManager).GetField(counters[i]).SetValue(null, PlayerPrefs.GetInt(counters[i], 0));
		}
	}

	// Keeps the counters in prefs.
	public void UpdateData()
	{
		for (int i = 0; i < counters.Length; i++)
		{
			PlayerPrefs.SetInt(counters[i], (int)typeof(AchivermentManager).GetField(counters[i]).GetValue(null));
		}
	}

	// The id of each tier of each achievement, six a row.
	public ArrayList GetIds()
	{
		ArrayList ids = new ArrayList();
		for (int i = 0; i < Table.Count; i++)
		{
			for (int star = 1; star <= 6; star++)
			{
				ids.Add(Table[i]["id"].ToString() + "_" + star);
			}
		}
		return ids;
	}

	// What each tier of each achievement asks for, six a row.
	public ArrayList GetNumMax()
	{
		ArrayList max = new ArrayList();
		for (int i = 0; i < Table.Count; i++)
		{
			for (int star = 0; star < 6; star++)
			{
				max.Add(int.Parse(Table[i]["max"][star].ToString()));
			}
		}
		return max;
	}

	// Where the player stands on each achievement.
	public int[] DataPerform()
	{
		UpdateData();
		int[] perform = new int[Table.Count];
		for (int i = 0; i < perform.Length; i++)
		{
			perform[i] = Perform(Table[i]["perform"].ToString());
		}
		return perform;
	}

	private JsonData Table
	{
		get
		{
			if (table == null)
			{
				table = JsonMapper.ToObject(Resources.Load<TextAsset>("01 QuarelixJson/Achievement").text);
			}
			return table;
		}
	}

	private static int Perform(string name)
	{
		switch (name)
		{
		case "level":
			return DecodeData.Get(GAMESTATE.LEVEL, 0);
		case "vip":
			return DecodeData.Get(GAMESTATE.VIP, 0);
		case "pvpPoint":
			return DecodeData.Get(GAMESTATE.PVP_POINT, 0);
		case "combatPower":
			return ItemManager.combatPower;
		case "ships":
			return Count(i => DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(i), 0), 10);
		case "drones":
			return Count(i => DecodeData.Get(GAMESTATE.MINI_SHIP + i, 0), SyncDataUtil.MAX_DRONE);
		default:
			return PlayerPrefs.GetInt(name, 0);
		}
	}

	private static int Count(System.Func<int, int> owned, int n)
	{
		int count = 0;
		for (int i = 1; i <= n; i++)
		{
			if (owned(i) >= 1)
			{
				count++;
			}
		}
		return count;
	}
}
