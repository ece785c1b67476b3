/*
 * Holds the game's cross-scene session state as a persistent singleton: a large set of static
 * flags and counters that other screens read and set, plus instance helpers that load and store
 * player progress in PlayerPrefs and the DecodeData store. On Start it runs one-time data
 * migrations and applies VIP perks. It then calls UpdateData to load skins, consumables, combat
 * power and win rates into the statics, and CheckVipForUpdateOnly to recompute the VIP level once.
 * Update runs a one-second tick that counts down the free-spin, save-sync and spin-protect timers
 * and triggers a sync when the save timer reaches zero. Pieces, chests, tickets and wings are
 * stored through WriteCode/ReadCode as binary strings of value*32+5, so those keys must be read
 * and written only through that pair.
 */
using Facebook.Unity;
using Firebase.Analytics;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemManager : Singleton<ItemManager>
{
	/// <summary>
	/// -1 means no random ship is set; IsPVPRandomShip and ParsePvPRandomConfig test against
	/// exactly this value, and CheckResetPVPRandomShip restores it.
	/// </summary>
	public static int pvpRandomShip = -1;
	public static int secDoubleGold = 0;
	/// <summary>
	/// Seconds left on the free-spin timer, loaded from "SecFreeSpinNew" in UpdateData, decremented
	/// once per second in Update and written back every tick, never going below 0.
	/// </summary>
	public int secFreeSpin;
	public static bool isLoginFBInvite = false;
	public static int shipRecommend = 0;
	public static bool isBackSelectLV = false;
	public static int levelShowRecommend = 0;
	public static int skinTryNow = 0;
	public static int shipTryNow = 0;
	public static int miniShipTryNow = 0;
	public static bool isAnimGoldReceive = false;
	public static bool isInUpgrade = false;
	public static bool isShowDailyGift = false;
	public static bool isCheckRentGun = false;
	public static bool isSaleInappShow = false;
	public static bool isSubcriptionShow = false;
	public static bool isStarterPackShow = false;
	public static bool isDialogInappShow = false;
	public static bool isBackBoss = false;
	public static int typeInappShow = 0;
	public static bool isPassCampaign = false;
	public static bool isHome = false;
	public static bool isSpinChest = false;
	public static bool isVipShow = false;
	public static bool isBestSaleShow = false;
	public static bool isBestSaleShowed = false;
	public static bool isShowedSub = false;
	public static int idPackSub = 0;
	public static int packBestSaling = 0;
	public static bool isGoShipSale = false;
	public static bool isClickTabBestSale = false;
	public int testLevel;
	public static bool isReplayPvP = false;
	public static bool isSpecialMode = false;
	public static bool isSpecialSkin = false;
	public static bool isSpecialDrone = false;
	public static int levelSpecial = 0;
	public static int levelDroneSpecial = 0;
	public static int droneSpecialMode = 0;
	public static bool fromChat = false;
	public static bool isQuestAvaiable = false;
	public static int countAvaiableMini = 0;
	public static bool isRecommendShowFirst = true;
	public static int cardRecommend = 0;
	public static bool isPvpFullSkill = false;
	public static bool testReplay = false;
	public static bool createOrJoinRoomWithCode = false;
	public static bool pausAudioListener = false;
	public static bool allowClickShop = true;
	public static PvPMode pvpMode;
	public bool addGold = false;
	public static bool isOneTimeOffer = true;
	public static int firstStarterPrice = 3;
	public static int firstCrystalPrice = 2;
	public static int rateRecommendPopup = 100;
	public static int starterPackGroup = 2;
	public static int typeStarterPack1 = 1;
	public static bool powerUp = false;
	public static GamePlayMode PlayMode;
	public static bool superPower = false;
	public static bool activeBoom = false;
	public static bool activeInvi = false;
	public static bool life = false;
	public static float rate_Slow_Motion = 0.1f;
	public byte[] levelsData = new byte[18];
	public static bool isDrag = false;
	public static bool isBottom = false;
	public static int lvBoss = 0;
	public static int lvBossSee;
	public static bool checkDrop = false;
	public static bool isPause = false;
	public static bool isHomeKey = false;
	public static bool isInvi = false;
	public static bool forceWinTest = false;
	public static string pvpTestPlayerID;
	public static string pvpTestPlayerName;
	public static int maxPlayer = 0;
	public static bool loadSuccess;
	public static bool peerLoadSuccess;
	/// <summary>
	/// One week in seconds (7 * 86400); UpdateTimeWeekyQuest adds it to the current time to set the
	/// next weekly quest reset.
	/// </summary>
	public int timeResetWeek = 604800;
	/// <summary>
	/// Seconds of cooldown per weekly quest step, indexed by GetCurrentWeekyQuest() - 1;
	/// SetCurrentWeekyQuest caps the step at 12, which keeps the index inside these 12 entries.
	/// </summary>
	public static int[] timeCooldownQuest = new int[]
	{
		0,
		600,
		1200,
		1800,
		3000,
		4200,
		5400,
		6600,
		7800,
		9000,
		10200,
		11400
	};
	public static int combatPower;
	public static int wlPercent;
	public static bool isLoadingMulti = false;
	public static bool isPeerLoading = false;
	public static bool statusFirstGame = false;
	public static int startShip = 0;
	public static int vip;
	/// <summary>
	/// Cycles from 10 down to 1 in Update: when the tick takes it to 0 or below it is set back to
	/// 10.
	/// </summary>
	public int secProtectSpin = 1;
	public static bool isAllowQuest = false;
	public static int dropRateQuest = 0;
	public static bool isCurrentEvent = false;
	public static float sizeYCamera = 6.4f;

	/// <summary>
	/// Seconds until the next sync; restored from "SaveDataDuraction" in Start and saved in
	/// OnDestroy so the countdown survives restarts.
	/// </summary>
	public int secSaveData { get; set;}

	/// <summary>
	/// Time accumulator for the one-second tick in Update; reset to 1 each time it runs out.
	/// </summary>
	private float sec = 1f;

	/// <summary>
	/// Active skin index per spaceship, mirrored from the "SkinActiveN" prefs;
	/// DisableSkinSuperLeague zeroes these in memory only, and EnableSkinSuperLeague reloads them.
	/// </summary>
	public static int indexSkinSpaceship1;
	public static int indexSkinSpaceship2;
	public static int indexSkinSpaceship3;
	public static int indexSkinSpaceship4;
	public static int indexSkinSpaceship5;
	public static int indexSkinSpaceship6;
	public static int indexSkinSpaceship7;
	public static int indexSkinSpaceship8;
	public static int indexSkinSpaceship9;
	public static int indexSkinSpaceship10;

	public static TypeAds typeAds = TypeAds.NONE;
	public enum TypeAds
	{
		NONE,
		ADMOB,
		IRONSOURCE
	}

	public static int tournamentLeague;
	public static int levelDiff;
	public int levelBullet;
	public static SalePackType showedPack;
	public static TimeSpan countDownWeekyQuest;
	public static DateTime timeRemainQuest;
	public static bool superPVP = false;

	/// <summary>
	/// Per-turn boss damage kept in memory; the world boss total below is loaded from
	/// "DamgeInBosWolrd" in Start.
	/// </summary>
	public static float totalDameInTurn;

	public static float totalDameBossWorld;

	/// <summary>
	/// Consumable counts held in memory; each UpdateNumX(true) loads one from prefs and
	/// UpdateNumX(false) stores it back.
	/// </summary>
	public static int numPower;
	public static int numSuper;
	public static int numLife;
	public static int numBoom;
	public static int numShield;

	public static ChannelData pwmChannelInfo;
	public static bool pwmPublicChannel = false;
	public static bool isChatScene = false;
	public static PWMData pwmData;
	public static int shipNotiRequire = 0;
	public static int droneNotiRequire = 0;

	public static int countGoHome = 0;
	public static int clickUpgradeHome = 0;
	public static int clickUpgradeGame = 0;
	public static bool isIphoneX = false;

	public static CPRange activeTourCP = CPRange.Range_1;

	/// <summary>
	/// Treats the timestamp as milliseconds since the Unix epoch; the returned DateTime has Kind
	/// Unspecified, not Utc.
	/// </summary>
	public static DateTime ConvertTimestampToUTCtime(long timestamp)
	{
		DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		return dtDateTime.AddMilliseconds(timestamp);
	}

	/// <summary>
	/// Inverse of ConvertTimestampToUTCtime: milliseconds since the Unix epoch, truncated to a
	/// whole number by the cast.
	/// </summary>
	public static long ConvertUTCtimeToTimestamp(DateTime UTCtime)
	{
		DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan span = UTCtime - dtDateTime;
		return (long)span.TotalMilliseconds;
	}

	private void OnApplicationQuit()
	{
		// When the game closes during a world boss fight, a join request for the current boss is
		// sent with its id.
		if (GAMESTATE.isBossWorld)
		{
			DungRequestBehaviour.mJoinBossWorld.RequestJoinBossWorld(isJoin: true, GAMESTATE.bossWorld.id);
		}
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			return;
		}
	}

	/// <summary>
	/// Passing false writes the static count back, storing any negative count as 0; the three
	/// methods below follow the same pattern.
	/// </summary>
	public void UpdateNumShield(bool get = true)
	{
		if (get)
		{
			numShield = PlayerPrefs.GetInt("NumShield", 0);
		}
		else
		{
			PlayerPrefs.SetInt("NumShield", numShield<0?0:numShield);
		}
	}

	public void UpdateNumBoom(bool get = true)
	{
		if (get)
		{
			numBoom = PlayerPrefs.GetInt("NumBoom", 0);
		}
		else
		{
			PlayerPrefs.SetInt("NumBoom", numBoom < 0 ? 0 : numBoom);
		}
	}

	public void UpdateNumLife(bool get = true)
	{
		if (get)
		{
			numLife = PlayerPrefs.GetInt("NumLife", 0);
		}
		else
		{
			PlayerPrefs.SetInt("NumLife", numLife < 0 ? 0 : numLife);
		}
	}

	public void UpdateNumSuper(bool get = true)
	{
		if (get)
		{
			numSuper = PlayerPrefs.GetInt("NumSuper", 0);
		}
		else
		{
			PlayerPrefs.SetInt("NumSuper", numSuper < 0 ? 0 : numSuper);
		}
	}

	/// <summary>
	/// Same load/save pair for power-ups; here the count is written as it stands, with no clamp.
	/// </summary>
	public void UpdateNumPower(bool get = true)
	{
		if (get)
		{
			numPower = PlayerPrefs.GetInt("NumPower", 0);
		}
		else
		{
			PlayerPrefs.SetInt("NumPower", numPower);
		}
	}

	/// <summary>
	/// Runs before Start, so popups are preloaded before any of the start-up data work below.
	/// </summary>
	private void Awake()
	{
		PopupManager.Instance.Preload();
	}

	/// <summary>
	/// One-time recalculation guarded by "vipUpdate1": the VIP level becomes the index of the first
	/// threshold the stored VIP points fall below. Example: 7 points fails 1, 2 and 5 but is below
	/// 10 at index 3, so VIP 3; 2000 or more points passes every threshold and reaches the
	/// last-index branch, giving VIP 12.
	/// </summary>
	public void CheckVipForUpdateOnly()
	{
		if (PlayerPrefs.GetInt("vipUpdate1", 0) == 0)
		{
			PlayerPrefs.SetInt("vipUpdate1", 1);
			int[] arrayVip = new int[]
			{
				1,
				2,
				5,
				10,
				20,
				50,
				100,
				200,
				500,
				1000,
				1500,
				2000
			};
			int vipPoint = DecodeData.Get(GAMESTATE.VIP_POINT, 0);
			for (int i = 0; i < arrayVip.Length; i++)
			{
				if (vipPoint < arrayVip[i])
				{
					Singleton<ItemManager>.Instance.SetVip(i, arrayVip.Length);
					break;
				}
				if (i == arrayVip.Length - 1)
				{
					Singleton<ItemManager>.Instance.SetVip(arrayVip.Length, arrayVip.Length);
				}
			}
		}
	}

	private void Start()
	{
		// A level passed through the post-install intent is applied only for players who have not
		// passed the first tutorial; if parsing fails, TryParse leaves tryLV at 0 and level 0 is
		// stored.
		string installerTryNowLv = GooglePlayInstant.InstallLauncher.GetPostInstallIntentStringExtra("tryLevel");
		if (!string.IsNullOrEmpty(installerTryNowLv))
		{
			PlayerPrefs.SetInt("tryNowUser", 1);
			if (PlayerPrefs.GetInt("firstTutorialPass", 0) == 0)
			{
				int tryLV = 0;
				int.TryParse(installerTryNowLv, out tryLV);
				DecodeData.Set(GAMESTATE.LEVEL, tryLV);
			}
		}
		// Defaults to 1800 seconds when no countdown was saved by OnDestroy.
		secSaveData = PlayerPrefs.GetInt("SaveDataDuraction", 1800);
		MGEffectManager.Init();
		PlayerPrefs.SetString("buildVersion", "7.19");
		tournamentLeague = (int)RoomManager.CalcCPRange();
		ItemManager.typeAds = ItemManager.TypeAds.NONE;
		if (DecodeData.Get(GAMESTATE.LEVEL, 1) >= 4)
		{
			UpdateTimeWeekyQuest();
		}
		ItemManager.totalDameBossWorld = PlayerPrefs.GetFloat("DamgeInBosWolrd", 0);
		// VIP perks: VIP 7 or higher grants the slow-bullet card and VIP 1 or higher grants the
		// shield-time card, each only if not already owned.
		if (DecodeData.Get(GAMESTATE.VIP, 0) >= 7 && DecodeData.Get(GAMESTATE.CARD_SLOW_BULLET, 0) < 1)
		{
			DecodeData.Set(GAMESTATE.CARD_SLOW_BULLET, 1);
		}
		if (DecodeData.Get(GAMESTATE.VIP, 0) >= 1 && DecodeData.Get(GAMESTATE.CARD_SHEILD_TIME, 0) < 1)
		{
			DecodeData.Set(GAMESTATE.CARD_SHEILD_TIME, 1);
		}
		// Each element of the shared maxValueCr array is raised by one every time Start runs for a
		// player above VIP 2.
		if (DecodeData.Get(GAMESTATE.VIP, 0) > 2)
		{
			for (int i = 0; i < SyncDataUtil.maxValueCr.Length; i++)
			{
				SyncDataUtil.maxValueCr[i]++;
			}
		}
		int countPackPlay = 0;
		// Counts StartPackNew1 through StartPackNew4; "Pass3Days" is set only when all four are 1,
		// and SetDayTotalPlay reads that flag.
		for (int i = 1; i < 5; i ++)
		{
			if(PlayerPrefs.GetInt("StartPackNew" + i, 0) == 1)
				countPackPlay++;
		}

		if(countPackPlay == 4)
			PlayerPrefs.SetInt("Pass3Days", 1);

		// One-time migration guarded by "UpdateLV1148": a player stuck at level 140 with level 140
		// already passed is moved to 141, in both plain prefs and DecodeData, with 141 marked as
		// not yet passed.
		if (PlayerPrefs.GetInt("UpdateLV1148", 0) == 0 && DecodeData.Get(GAMESTATE.LEVEL, 1) == 140 && PlayerPrefs.GetInt("PassCampaign140") != 0)
		{
			PlayerPrefs.SetInt("Level", 141);
			DecodeData.Set(GAMESTATE.LEVEL, 141);
			PlayerPrefs.SetInt("PassCampaign141", 0);
			Debug.Log("Set141");
			PlayerPrefs.SetInt("UpdateLV1148", 1);
		}

		// UpdateData loads VIP from DecodeData first; CheckVipForUpdateOnly may then overwrite it
		// on its single run.
		UpdateData();
		CheckVipForUpdateOnly();
		Debug.Log("Day:" + DateTime.Now.DayOfYear);
		// The event flag is set only while the day of the year lies in the inclusive range 53 to
		// 63.
		if (System.DateTime.Now.DayOfYear >= 53)
		{
			if (System.DateTime.Now.DayOfYear <= 63)
			{
				ItemManager.isCurrentEvent = true;
			}
		}
		// One-time cleanup guarded by "deleteTicketCheatc": a ticket count of 1000 or more keeps
		// only its remainder modulo 1000. Example: 2345 gives dem = 2 and newTicket = 345.
		if (PlayerPrefs.GetInt("deleteTicketCheatc", 0) == 0)
		{
			int currentTicked = GetTicketMiniship();
			if (currentTicked >= 1000)
			{
				int dem = currentTicked / 1000;
				int newTicket = currentTicked - 1000 * dem;
				WriteCode(newTicket, "TicketMiniship");
			}
			PlayerPrefs.SetInt("deleteTicketCheatc", 1);
		}
		// UpdateData has already copied the stored touch mode into isDrag, so this reset changes
		// the pref for the next launch, not the mode of this session.
		PlayerPrefs.SetInt("IsTouch", 0);
	}

	private void Cheat()
	{
		TSingleton<PVPRandomModeController>.Instance.Init(true, 5000000L);
		PlayerPrefs.SetInt("Vip", 7);
		PlayerPrefs.SetInt("DayTotalPlay", 5);
		PlayerPrefs.SetInt("Level", testLevel);
	}

	/// <summary>
	/// Loads session state from prefs and makes sure the baseline items exist: wing 1 is owned and
	/// selected if nothing was selected, and ships 1 to 3 are marked owned, which GetSpaceshipMax
	/// relies on when it starts counting at 3.
	/// </summary>
	public void UpdateData()
	{
		lvBoss = PlayerPrefs.GetInt("LevelBoss", 0);
		lvBossSee = DecodeData.Get(GAMESTATE.LEVEL_BOSS, 0);
		if (GetSuperWingUsing() == 0)
		{
			SetSuperWingUsing(1);
		}
		this.SetSuperWing(1, 1);
		// -1 is Unity's SleepTimeout.NeverSleep, keeping the screen on; DontDestroyOnLoad keeps
		// this manager and its timers alive across scene loads.
		Screen.sleepTimeout = -1;
		Input.multiTouchEnabled = false;
		DontDestroyOnLoad(base.gameObject);
		vip = DecodeData.Get(GAMESTATE.VIP, 0);
		indexSkinSpaceship1 = PlayerPrefs.GetInt("SkinActive1", 0);
		indexSkinSpaceship3 = PlayerPrefs.GetInt("SkinActive3", 0);
		indexSkinSpaceship2 = PlayerPrefs.GetInt("SkinActive2", 0);
		indexSkinSpaceship4 = PlayerPrefs.GetInt("SkinActive4", 0);
		indexSkinSpaceship5 = PlayerPrefs.GetInt("SkinActive5", 0);
		indexSkinSpaceship6 = PlayerPrefs.GetInt("SkinActive6", 0);
		indexSkinSpaceship7 = PlayerPrefs.GetInt("SkinActive7", 0);
		indexSkinSpaceship8 = PlayerPrefs.GetInt("SkinActive8", 0);
		indexSkinSpaceship9 = PlayerPrefs.GetInt("SkinActive9", 0);
		indexSkinSpaceship10 = PlayerPrefs.GetInt("SkinActive10", 0);
		DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(1), 1);
		DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(2), 1);
		DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(3), 1);
		UpdateValue();
		UpdateWLPercent(2);
		UpdateWLPercent(4);
		UpdateCP();
		UpdateNumBoom();
		UpdateNumLife();
		UpdateNumPower();
		UpdateNumSuper();
		UpdateNumShield();
		secFreeSpin = PlayerPrefs.GetInt("SecFreeSpinNew");
		if (PlayerPrefs.GetInt("StartPackNew") == 1)
		{
			PlayerPrefs.SetInt("StartPackNew2", 1);
		}
	}

	/// <summary>
	/// Writes the level to the static, plain prefs and DecodeData, then marks each reward tier from
	/// 1 up to the new level as collectable by setting "CollectVipN" to 1 where it is still 0.
	/// </summary>
	public void SetVip(int nVip, int lenghtVip)
	{
		ItemManager.vip = nVip;
		PlayerPrefs.SetInt("Vip", nVip);
		DecodeData.Set(GAMESTATE.VIP, nVip);
		for (int i = 1; i <= lenghtVip; i++)
		{
			if (ItemManager.vip >= i && PlayerPrefs.GetInt("CollectVip" + i, 0) == 0)
			{
				PlayerPrefs.SetInt("CollectVip" + i, 1);
			}
		}
	}

	private void Update()
	{
		// Applied every frame so any code that sets pausAudioListener takes effect on the next
		// frame.
		AudioListener.pause = pausAudioListener;
		this.sec -= Time.deltaTime;
		if (this.sec <= 0f)
		{
			this.secFreeSpin--;
			this.secSaveData--;
			this.secProtectSpin--;
			// Sync fires only when the countdown lands exactly on 0, then the countdown starts
			// again at 1800 seconds.
			if (this.secSaveData == 0)
			{
				this.secSaveData = 1800;
				TSingleton<SavedGameManager>.Instance.SendSyncData(GAMESTATE.user_id, true);
			}
			this.sec = 1f;
			if (this.secFreeSpin < 0)
			{
				this.secFreeSpin = 0;
			}
			PlayerPrefs.SetInt("SecFreeSpinNew", this.secFreeSpin);
			if (this.secProtectSpin <= 0)
			{
				this.secProtectSpin = 10;
			}
		}
	}

	private void OnDestroy()
	{
		PlayerPrefs.SetInt("SaveDataDuraction", this.secSaveData);
	}

	/// <summary>
	/// Turns the 0/1 prefs "IsTouch" and "IsBottom" into the isDrag and isBottom statics; the two
	/// Change methods below flip the pref and then call this to refresh.
	/// </summary>
	public void UpdateValue()
	{
		if (PlayerPrefs.GetInt("IsTouch", 0) == 0)
		{
			ItemManager.isDrag = false;
		}
		else
		{
			ItemManager.isDrag = true;
		}
		if (PlayerPrefs.GetInt("IsBottom", 0) == 0)
		{
			ItemManager.isBottom = false;
		}
		else
		{
			ItemManager.isBottom = true;
		}
	}

	public void ChangeDrag()
	{
		if (ItemManager.isDrag)
		{
			PlayerPrefs.SetInt("IsTouch", 0);
		}
		else
		{
			PlayerPrefs.SetInt("IsTouch", 1);
		}
		UpdateValue();
	}

	public void ChangePositionDrag()
	{
		if (ItemManager.isBottom)
		{
			PlayerPrefs.SetInt("IsBottom", 0);
		}
		else
		{
			PlayerPrefs.SetInt("IsBottom", 1);
		}
		UpdateValue();
	}

	/// <summary>
	/// One-time migration guarded by "LevelBossCheck_v2" for players above level 4: the boss level
	/// is rounded down to a multiple of 4. Example: level 10 gives 10 / 4 = 2, so boss level 8.
	/// </summary>
	public void UpdateValueBoss()
	{
		if (DecodeData.Get(GAMESTATE.LEVEL, 1) > 4 && PlayerPrefs.GetInt("LevelBossCheck_v2", 0) == 0)
		{
			int lv = DecodeData.Get(GAMESTATE.LEVEL, 1) / 4;
			PlayerPrefs.SetInt("LevelBoss", lv * 4);
			DecodeData.Set(GAMESTATE.LEVEL_BOSS, lv * 4);
			PlayerPrefs.SetInt("LevelBossCheck_v2", 1);
		}
		ItemManager.lvBoss = PlayerPrefs.GetInt("LevelBoss", 0);
		ItemManager.lvBossSee = DecodeData.Get(GAMESTATE.LEVEL_BOSS, 0);
	}

	/// <summary>
	/// Recomputes total combat power, stores it in "CombatPower" and refreshes the tournament CP
	/// range from it.
	/// </summary>
	public void UpdateCP()
	{
		CombatPowerManager cpManager = new CombatPowerManager();
		ItemManager.combatPower = cpManager.CalculateTotalCP();
		PlayerPrefs.SetInt("CombatPower", ItemManager.combatPower);
		ItemManager.activeTourCP = RoomManager.CalcCPRange();
	}

	/// <summary>
	/// Integer win rate for one player-count mode, 0 when no games were played. Example: 3 wins and
	/// 1 loss give 300 / 4 = 75. UpdateData runs it for 2 and then 4, so the static ends up holding
	/// the 4-player rate.
	/// </summary>
	public void UpdateWLPercent(int maxPlayer)
	{
		int winValue = PlayerPrefs.GetInt("WinMulti" + maxPlayer, 0);
		int loseValue = PlayerPrefs.GetInt("LoseMulti" + maxPlayer, 0);
		if (winValue + loseValue == 0)
		{
			ItemManager.wlPercent = 0;
		}
		else
		{
			ItemManager.wlPercent = winValue * 100 / (winValue + loseValue);
		}
	}

	/// <summary>
	/// Same calculation as UpdateWLPercent, but it also returns the rate; the shared static is
	/// overwritten as a side effect.
	/// </summary>
	public int GetWLPercent(int maxPlayer)
	{
		int winValue = PlayerPrefs.GetInt("WinMulti" + maxPlayer, 0);
		int loseValue = PlayerPrefs.GetInt("LoseMulti" + maxPlayer, 0);
		if (winValue + loseValue == 0)
		{
			ItemManager.wlPercent = 0;
		}
		else
		{
			ItemManager.wlPercent = winValue * 100 / (winValue + loseValue);
		}
		return ItemManager.wlPercent;
	}

	/// <summary>
	/// Reads the "WinMulti" and "LoseMulti" keys without a player-count suffix, which are separate
	/// from the per-mode keys used above.
	/// </summary>
	public int GetWL(bool isWin)
	{
		int winValue = PlayerPrefs.GetInt("WinMulti", 0);
		int loseValue = PlayerPrefs.GetInt("LoseMulti", 0);
		if (isWin)
		{
			return winValue;
		}
		return loseValue;
	}

	public static void DisableSkinSuperLeague()
	{
		ItemManager.indexSkinSpaceship1 = 0;
		ItemManager.indexSkinSpaceship3 = 0;
		ItemManager.indexSkinSpaceship2 = 0;
		ItemManager.indexSkinSpaceship4 = 0;
		ItemManager.indexSkinSpaceship5 = 0;
		ItemManager.indexSkinSpaceship6 = 0;
		ItemManager.indexSkinSpaceship7 = 0;
		ItemManager.indexSkinSpaceship8 = 0;
		ItemManager.indexSkinSpaceship9 = 0;
		ItemManager.indexSkinSpaceship10 = 0;
	}

	public static void EnableSkinSuperLeague()
	{
		ItemManager.indexSkinSpaceship1 = PlayerPrefs.GetInt("SkinActive1", 0);
		ItemManager.indexSkinSpaceship3 = PlayerPrefs.GetInt("SkinActive3", 0);
		ItemManager.indexSkinSpaceship2 = PlayerPrefs.GetInt("SkinActive2", 0);
		ItemManager.indexSkinSpaceship4 = PlayerPrefs.GetInt("SkinActive4", 0);
		ItemManager.indexSkinSpaceship5 = PlayerPrefs.GetInt("SkinActive5", 0);
		ItemManager.indexSkinSpaceship6 = PlayerPrefs.GetInt("SkinActive6", 0);
		ItemManager.indexSkinSpaceship7 = PlayerPrefs.GetInt("SkinActive7", 0);
		ItemManager.indexSkinSpaceship8 = PlayerPrefs.GetInt("SkinActive8", 0);
		ItemManager.indexSkinSpaceship9 = PlayerPrefs.GetInt("SkinActive9", 0);
		ItemManager.indexSkinSpaceship10 = PlayerPrefs.GetInt("SkinActive10", 0);
	}

	public void AddNumSpaceShip(int typeSpaceShip, int value)
	{
		int currentValue = PlayerPrefs.GetInt("NumSpaceship" + typeSpaceShip, 0);
		currentValue += value;
		PlayerPrefs.SetInt("NumSpaceship" + typeSpaceShip, currentValue);
	}

	public int GetPiece()
	{
		return ReadCode("Piece");
	}

	public int GetNormalChest()
	{
		return ReadCode("NormalChest");
	}

	public int GetEpicChest()
	{
		return ReadCode("EpicChest");
	}

	public void AddPiece(int value)
	{
		int currentValue = ReadCode("Piece");
		currentValue += value;
		WriteCode(currentValue, "Piece");
	}

	/// <summary>
	/// This overload and the matching epic chest one also report the chest source to analytics; the
	/// single-argument overloads only change the count.
	/// </summary>
	public void AddNormalChest(int value, CollectChest collectChest)
	{
		int currentValue = ReadCode("NormalChest");
		currentValue += value;
		WriteCode(currentValue, "NormalChest");
		Singleton<AnalysticManager>.Instance.CollectNormalChest(collectChest);
	}

	public void AddNormalChest(int value)
	{
		int currentValue = ReadCode("NormalChest");
		currentValue += value;
		WriteCode(currentValue, "NormalChest");
	}

	public void AddEpicChest(int value, CollectChest collectChest)
	{
		int currentValue = ReadCode("EpicChest");
		currentValue += value;
		WriteCode(currentValue, "EpicChest");
		Singleton<AnalysticManager>.Instance.CollectEpicChest(collectChest);
	}

	public void AddEpicChest(int value)
	{
		int currentValue = ReadCode("EpicChest");
		currentValue += value;
		WriteCode(currentValue, "EpicChest");
	}

	/// <summary>
	/// Stores value * 32 + 5 as a binary string. Example: 3 becomes 101, stored as "1100101".
	/// </summary>
	public void WriteCode(int value, string key)
	{
		long a = value * 32 + 5;
		string code = Convert.ToString(a, 2);
		PlayerPrefs.SetString(key, code);
	}

	/// <summary>
	/// Reverses WriteCode. A missing key reads as "0", and (0 - 5) / 32 truncates to 0, so absent
	/// counters come back as 0; any negative result is also clamped to 0.
	/// </summary>
	public int ReadCode(string key)
	{
		string number = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(number))
		{
			number = "0";
		}
		long a = Convert.ToInt64(number, 2);
		int value = (int)((a - 5L) / 32L);
		if (value < 0)
		{
			value = 0;
		}
		return value;
	}

	public int GetCurrentStartPack()
	{
		return PlayerPrefs.GetInt("CurrentStartPack", 1);
	}

	/// <summary>
	/// Moves the current start pack from 1 to 2 and leaves any other value unchanged; the show
	/// counter is reset as well.
	/// </summary>
	public void SetCurrentStartPack()
	{
		int currentValue = GetCurrentStartPack();
		if (currentValue == 1)
		{
			currentValue = 2;
		}
		PlayerPrefs.SetInt("CurrentStartPack", currentValue);
		PlayerPrefs.SetInt("ShowStartPack", 0);
	}

	public int GetShowStartPack()
	{
		return PlayerPrefs.GetInt("ShowStartPack", 0);
	}

	/// <summary>
	/// Counts showings from 0 to 4; the call that finds 4 wraps to 0 and advances the start pack,
	/// so the pack changes once every five calls.
	/// </summary>
	public void SetShowStartPack()
	{
		int currentValue = GetShowStartPack();
		if (currentValue >= 4)
		{
			currentValue = 0;
			SetCurrentStartPack();
		}
		else
		{
			currentValue++;
		}
		PlayerPrefs.SetInt("ShowStartPack", currentValue);
	}

	public void SetTimeReceiveCrystal(int value)
	{
		PlayerPrefs.SetInt("TimeReceiveCrystal", value);
	}

	public int GetTimeReceiveCrystal()
	{
		return PlayerPrefs.GetInt("TimeReceiveCrystal", 0);
	}

	/// <summary>
	/// After all four start packs ("Pass3Days") and when HomeController.dayReturn is at least 3,
	/// the day count is taken from dayReturn instead of being incremented; the result also goes to
	/// analytics.
	/// </summary>
	public void SetDayTotalPlay()
	{
		int currentValue;
		if (PlayerPrefs.GetInt("Pass3Days") == 1 && HomeController.dayReturn >= 3)
			currentValue = HomeController.dayReturn;
		else
			currentValue = GetDayTotalPlay() + 1;
		PlayerPrefs.SetInt("DayTotalPlay", currentValue);
		Singleton<AnalysticManager>.Instance.SetDayTotalPlayPropertie(currentValue);
	}

	public int GetDayTotalPlay()
	{
		return PlayerPrefs.GetInt("DayTotalPlay", 0);
	}

	public void SetDaySaleItem(int day, int value)
	{
		PlayerPrefs.SetInt("CurrentSaleItem" + day, value);
	}

	public int GetDaySaleItem(int day)
	{
		return PlayerPrefs.GetInt("CurrentSaleItem" + day, 0);
	}

	public int GetPassLevelSpecial(int level)
	{
		return PlayerPrefs.GetInt("PassLevelSpecial" + level, 0);
	}

	public void SetPassLevelSpecial(int level)
	{
		PlayerPrefs.SetInt("PassLevelSpecial" + level, 1);
	}

	public int GetPassSkinSpecial(int level)
	{
		return PlayerPrefs.GetInt("PassSkinSpecial" + level, 0);
	}

	public void SetPassSkinSpecial(int level)
	{
		PlayerPrefs.SetInt("PassSkinSpecial" + level, 1);
	}
	public int GetPassDroneSpecial(int level)
	{
		return DecodeData.Get("PassDroneSpecial" + level, 0);
	}

	public void SetPassDroneSpecial(int level, int value)
	{
		DecodeData.Set("PassDroneSpecial" + level, value);
	}

	public int GetCurrentWeekyQuest()
	{
		return PlayerPrefs.GetInt("CurrentWeekyQuest", 1);
	}

	/// <summary>
	/// Reset sets step 1; otherwise the step goes up by one until it reaches 12, matching the
	/// length of timeCooldownQuest.
	/// </summary>
	public void SetCurrentWeekyQuest(bool isReset = false)
	{
		if (isReset)
		{
			PlayerPrefs.SetInt("CurrentWeekyQuest", 1);
		}
		else
		{
			int currentValue = GetCurrentWeekyQuest();
			if (currentValue < 12)
			{
				currentValue++;
				PlayerPrefs.SetInt("CurrentWeekyQuest", currentValue);
			}
		}
	}

	public int GetCurrentWeek()
	{
		return PlayerPrefs.GetInt("CurrentWeek", 0);
	}

	/// <summary>
	/// Reset sets week 1; otherwise the week goes up by one, capped at 10. Starting from the
	/// default 0, the first call gives 1.
	/// </summary>
	public void SetCurrentWeek(bool reset = false)
	{
		if (reset)
		{
			PlayerPrefs.SetInt("CurrentWeek", 1);
		}
		else
		{
			int currentValue = GetCurrentWeek();
			if (currentValue < 10)
			{
				currentValue++;
				PlayerPrefs.SetInt("CurrentWeek", currentValue);
			}
		}
	}

	public int GetItemWeekyQuest()
	{
		return PlayerPrefs.GetInt("ItemWeekyQuest", 0);
	}

	/// <summary>
	/// Passing 0 clears the counter; any other value, negative included, is added to it.
	/// </summary>
	public void SetItemWeekyQuest(int value)
	{
		if (value != 0)
		{
			int currentValue = GetItemWeekyQuest();
			currentValue += value;
			PlayerPrefs.SetInt("ItemWeekyQuest", currentValue);
		}
		else
		{
			PlayerPrefs.SetInt("ItemWeekyQuest", 0);
		}
	}

	public int GetTicketMiniship()
	{
		return ReadCode("TicketMiniship");
	}

	public void SetTicketMiniship(int value)
	{
		int currentValue = ReadCode("TicketMiniship");
		currentValue += value;
		WriteCode(currentValue, "TicketMiniship");
	}

	public int GetMiniShip(int miniShip)
	{
		return DecodeData.Get(GAMESTATE.MINI_SHIP + miniShip, 0);
	}

	public void SetMiniShip(int miniShip)
	{
		DecodeData.Set(GAMESTATE.MINI_SHIP + miniShip, 1);
	}

	public int GetPowerMiniShip(int miniShip)
	{
		return DecodeData.Get(GAMESTATE.POWER_MINI_SHIP + miniShip, 0);
	}

	public void SetPowerMiniShip(int miniShip)
	{
		int currentValue = GetPowerMiniShip(miniShip);
		currentValue += 1;
		DecodeData.Set(GAMESTATE.POWER_MINI_SHIP + miniShip, currentValue);
	}

	/// <summary>
	/// With no stored reset time the default is now, so the countdown is 0 and a new week starts at
	/// once. When a week starts: the next reset is set one week ahead, the quest step returns to 1,
	/// the cooldown is written as now for VIP 12 or higher and otherwise as now plus
	/// timeCooldownQuest[0], the week number advances and wraps from 10 back to 1, and the item
	/// counter is cleared.
	/// </summary>
	public void UpdateTimeWeekyQuest()
	{
		timeRemainQuest = ReadTimestamp("TimeWeekyQuest", Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(0.0));
		countDownWeekyQuest = timeRemainQuest - Singleton<TimeFromToGoogle>.Instance.Now();
		if (countDownWeekyQuest.TotalSeconds <= 0.0)
		{
			timeRemainQuest = Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(timeResetWeek);
			WriteTimestamp("TimeWeekyQuest", timeRemainQuest);
			SetCurrentWeekyQuest(true);
			WriteTimestamp("TimeWaittingQuest", Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(0.0));
			if (ItemManager.vip >= 12)
			{
				WriteTimestamp("CountDownWeekyQuest", Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(0.0));
			}
			else
			{
				WriteTimestamp("CountDownWeekyQuest", Singleton<TimeFromToGoogle>.Instance.Now().AddSeconds(timeCooldownQuest[GetCurrentWeekyQuest() - 1]));
			}
			if (GetCurrentWeek() == 10)
			{
				SetCurrentWeek(true);
			}
			else
			{
				SetCurrentWeek();
			}
			SetItemWeekyQuest(0);
		}
	}

	public void SetWaitingQuest(int value)
	{
		PlayerPrefs.SetInt("WaitingQuest", value);
	}

	public int GetWaittingQuest()
	{
		return PlayerPrefs.GetInt("WaitingQuest", 0);
	}

	/// <summary>
	/// Times are stored as DateTime.ToBinary strings and 0 marks an absent key; Convert.ToInt64
	/// throws if the stored string is not numeric.
	/// </summary>
	public DateTime ReadTimestamp(string key, DateTime defaultValue)
	{
		long value = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
		if (value == 0)
		{
			return defaultValue;
		}
		return DateTime.FromBinary(value);
	}

	public void WriteTimestamp(string key, DateTime time)
	{
		PlayerPrefs.SetString(key, time.ToBinary().ToString());
	}

	public int GetCountShowSub(int type)
	{
		return PlayerPrefs.GetInt("CountShowSub" + type, 0);
	}

	public void SetCountShowSub(int type, int value)
	{
		PlayerPrefs.SetInt("CountShowSub" + type, value);
	}

	public void SetCountVideoReward()
	{
		int value = GetCountVideoReward() + 1;
		PlayerPrefs.SetInt("CountViewRewardedVideo", value);
	}

	public int GetCountVideoReward()
	{
		return PlayerPrefs.GetInt("CountViewRewardedVideo", 0);
	}

	public void SetCountClickVideoReward()
	{
		int value = GetCountClickVideoReward() + 1;
		PlayerPrefs.SetInt("CountClickRewardedVideo", value);
	}

	public int GetCountClickVideoReward()
	{
		return PlayerPrefs.GetInt("CountClickRewardedVideo", 0);
	}

	public void SetOpenVideoReward()
	{
		int value = GetOpenVideoReward() + 1;
		PlayerPrefs.SetInt("CountOpenRewardedVideo", value);
	}

	public int GetOpenVideoReward()
	{
		return PlayerPrefs.GetInt("CountOpenRewardedVideo", 0);
	}

	public int GetRewardPVPRank(int levelRank)
	{
		return PlayerPrefs.GetInt("RewardPVPRank" + levelRank, 0);
	}

	public void SetRewardPVPRank(int levelRank)
	{
		PlayerPrefs.SetInt("RewardPVPRank" + levelRank, 1);
	}

	public void SetSuperWing(int indexWing, int value)
	{
		WriteCode(value, "SuperWing" + indexWing);
	}

	public int GetSuperWing(int indexWing)
	{
		return ReadCode("SuperWing" + indexWing);
	}

	public void SetSuperWingUsing(int value)
	{
		WriteCode(value, "SuperWingUsing");
	}

	/// <summary>
	/// Starts at 1 for wing 1, which UpdateData always marks owned, and adds one for each wing from
	/// 2 to SyncDataUtil.MAX_WING whose encoded value is exactly 1.
	/// </summary>
	public int GetMaxWing()
	{
		int value = 1;
		for (int i = 2; i <= SyncDataUtil.MAX_WING; i++)
		{
			if (GetSuperWing(i) == 1)
			{
				value++;
			}
		}
		return value;
	}

	public int GetSuperWingUsing()
	{
		return ReadCode("SuperWingUsing");
	}

	public int GetArenaWin()
	{
		return PlayerPrefs.GetInt("arenaWinCount", 0);
	}

	public void SetArenaWin(int value)
	{
		PlayerPrefs.SetInt("arenaWinCount", value);
	}

	public int GetArenaRemainHeart()
	{
		return PlayerPrefs.GetInt("arenaHeartCount", 3);
	}

	public void SetArenaRemainHeart(int value)
	{
		PlayerPrefs.SetInt("arenaHeartCount", value);
	}

	public void SetButtonHaveNotice(int typeShip, int index)
	{
		PlayerPrefs.SetInt("ButtonHaveNotice" + typeShip, index);
	}

	public int GetButtonHaveNotice(int typeShip)
	{
		return PlayerPrefs.GetInt("ButtonHaveNotice" + typeShip, 1);
	}

	/// <summary>
	/// Stores 2 when isAction is true and 0 otherwise; a ship with no stored value reads as 1 from
	/// GetButtonHaveNotice.
	/// </summary>
	public void CheckButtonHaveNotice(int typeShip, bool isAction)
	{
		if (isAction)
		{
			SetButtonHaveNotice(typeShip, 2);
		}
		else
		{
			SetButtonHaveNotice(typeShip, 0);
		}
	}

	public void SetSeenNewShip(int typeShip)
	{
		PlayerPrefs.SetInt("SeenNewShip" + typeShip, 1);
	}

	public int GetSeenNewShip(int typeShip)
	{
		return PlayerPrefs.GetInt("SeenNewShip" + typeShip, 0);
	}

	public void SetSeenNewMini(int typeMini)
	{
		PlayerPrefs.SetInt("SeenNewMini" + typeMini, 1);
	}

	public int GetSeenNewMini(int typeMini)
	{
		return PlayerPrefs.GetInt("SeenNewMini" + typeMini, 0);
	}

	public void SetCountSaleShow(int packSale, bool isReset = false)
	{
		if (isReset)
		{
			PlayerPrefs.SetInt("CountSaleShow" + packSale, 0);
		}
		else
		{
			int currentValue = GetCountSaleShow(packSale);
			currentValue += 1;
			PlayerPrefs.SetInt("CountSaleShow" + packSale, currentValue);
		}
	}

	public int GetCountSaleShow(int packSale)
	{
		return PlayerPrefs.GetInt("CountSaleShow" + packSale, 0);
	}

	public void SetCountNotSaleShow(int pack, bool isReset = false)
	{
		if (isReset)
		{
			PlayerPrefs.SetInt("CountNotSaleShow" + pack, 0);
		}
		else
		{
			int currentValue = GetCountNotSaleShow(pack);
			currentValue += 1;
			PlayerPrefs.SetInt("CountNotSaleShow" + pack, currentValue);
		}
	}

	public int GetCountNotSaleShow(int pack)
	{
		return PlayerPrefs.GetInt("CountNotSaleShow" + pack, 0);
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, the second branch catches any VIP 2 or lower that
	/// missed group 1. Examples: VIP 0 at level 20 is group 1; VIP 0 at level 100 is group 2; VIP 3
	/// at level 50 is group 3; VIP 3 at level 100 or VIP 5 at any level is group 4.
	/// </summary>
	public int GetGroupUserInapp()
	{
		int group = 0;
		if (DecodeData.Get(GAMESTATE.VIP, 0) == 0 && DecodeData.Get(GAMESTATE.LEVEL, 1) <= 30)
		{
			group = 1;
		}
		else if (DecodeData.Get(GAMESTATE.VIP, 0) == 0 && DecodeData.Get(GAMESTATE.LEVEL, 1) <= 60 || DecodeData.Get(GAMESTATE.VIP, 0) <= 2)
		{
			group = 2;
		}
		else if (DecodeData.Get(GAMESTATE.VIP, 0) > 2 && DecodeData.Get(GAMESTATE.VIP, 0) < 5 && DecodeData.Get(GAMESTATE.LEVEL, 1) <= 90)
		{
			group = 3;
		}
		else
		{
			group = 4;
		}
		return group;
	}

	/// <summary>
	/// Takes a recommended pack and, from day 2 on, draws again while it equals the pack stored for
	/// any of the three previous days; the day-minus-3 key for day 2 reads the default 0. Days 2 to
	/// 6 then use fixed packs. On later days a ship pack is swapped for the next unshown ship when
	/// the best owned ship is below 9. The result is saved for the day so later days can avoid it.
	/// </summary>
	public SalePackType GetSalePackRandom()
	{
		ItemManager.showedPack = Singleton<SalePackRecommender>.Instance.GetRecommendSalePack();
		int day = GetDayTotalPlay();
		if (day >= 2)
		{
			Debug.LogWarning(GetDaySaleItem(day - 1));
			Debug.LogWarning(GetDaySaleItem(day - 2));
			Debug.LogWarning(GetDaySaleItem(day - 3));
			while (GetDaySaleItem(day - 1) == (int)ItemManager.showedPack || GetDaySaleItem(day - 2) == (int)ItemManager.showedPack || GetDaySaleItem(day - 3) == (int)ItemManager.showedPack)
			{
				ItemManager.showedPack = Singleton<SalePackRecommender>.Instance.GetRecommendSalePack();
			}
			if (day == 2)
			{
				ItemManager.showedPack = SalePackType.OfferPack;
			}
			else if (day == 3)
			{
				ItemManager.showedPack = SalePackType.X2InappCrystal;
			}
			else if (day == 4)
			{
				ItemManager.showedPack = SalePackType.DroneTicket;
			}
			else if (day == 5)
			{
				ItemManager.showedPack = SalePackType.LegendaryPack;
			}
			else if (day == 6)
			{
				ItemManager.showedPack = SalePackType.MillionairePack;
			}
			else if (GetSpaceshipMax() < 9)
			{
				if (ItemManager.showedPack == SalePackType.FlowShip || ItemManager.showedPack == SalePackType.LaserShip || ItemManager.showedPack == SalePackType.ArrangeShip || ItemManager.showedPack == SalePackType.ThroughShip || ItemManager.showedPack == SalePackType.PirateKing || ItemManager.showedPack == SalePackType.Terminator)
				{
					ItemManager.showedPack = GetPackShipSale();
				}
			}
			// With isOneTimeOffer true, which is its initial value, the crystal pack is replaced
			// by OfferPack, and that includes the fixed day 3 choice.
			if (isOneTimeOffer && ItemManager.showedPack == SalePackType.X2InappCrystal)
			{
				showedPack = SalePackType.OfferPack;
			}
		}
		SetDaySaleItem(day, (int)ItemManager.showedPack);
		return ItemManager.showedPack;
	}

	/// <summary>
	/// Returns the highest ship number from 4 to 10 marked owned, or 3 if none are; owned ships
	/// need not be consecutive.
	/// </summary>
	public int GetSpaceshipMax()
	{
		int max = 3;
		for (int i = 4; i <= 10; i++)
		{
			if (DecodeData.Get(UpgradeWP.GetSpaceShipPrefsNew(i), 0) == 1)
			{
				max = i;
			}
		}
		Debug.Log("Ship Max:" + max);
		return max;
	}

	/// <summary>
	/// Walks upward from the best owned ship and offers the first next ship whose pack has not been
	/// shown, marking it shown under key shipType + 1. Example: best ship 4 with pack 5 already
	/// shown moves on to 5 and offers pack 6 (ArrangeShip). If every pack up to 9 was shown,
	/// showedPack is returned as it came in.
	/// </summary>
	private SalePackType GetPackShipSale()
	{
		Debug.Log("Current:" + ItemManager.showedPack);
		int shipType = GetSpaceshipMax();
		if (shipType == 3)
		{
			if (GetPackShipShowed(4) == 0)
			{
				ItemManager.showedPack = SalePackType.FlowShip;
				SetPackShipShowed(4);
			}
			else
			{
				shipType++;
			}
		}
		if (shipType == 4)
		{
			if (GetPackShipShowed(5) == 0)
			{
				ItemManager.showedPack = SalePackType.LaserShip;
				SetPackShipShowed(5);
			}
			else
			{
				shipType++;
			}
		}
		if (shipType == 5)
		{
			if (GetPackShipShowed(6) == 0)
			{
				ItemManager.showedPack = SalePackType.ArrangeShip;
				SetPackShipShowed(6);
			}
			else
			{
				shipType++;
			}
		}
		if (shipType == 6)
		{
			if (GetPackShipShowed(7) == 0)
			{
				ItemManager.showedPack = SalePackType.ThroughShip;
				SetPackShipShowed(7);
			}
			else
			{
				shipType++;
			}
		}
		if (shipType == 7)
		{
			if (GetPackShipShowed(8) == 0)
			{
				ItemManager.showedPack = SalePackType.PirateKing;
				SetPackShipShowed(8);
			}
			else
			{
				shipType++;
			}
		}
		if (shipType == 8)
		{
			if (GetPackShipShowed(9) == 0)
			{
				ItemManager.showedPack = SalePackType.Terminator;
				Debug.Log("Set Terminator");
				SetPackShipShowed(9);
			}
		}
		Debug.Log("New:" + showedPack);
		return ItemManager.showedPack;
	}

	private void SetPackShipShowed(int pack)
	{
		PlayerPrefs.SetInt("PackShipShowed" + pack, 1);
	}

	private int GetPackShipShowed(int pack)
	{
		return PlayerPrefs.GetInt("PackShipShowed" + pack, 0);
	}
	
	public int GetOneTimeOffer(int pack)
	{
		return PlayerPrefs.GetInt("OneTimeOfferCrystal" + pack, 0);
	}

	public void SetOneTimeOffer(int pack)
	{
		PlayerPrefs.SetInt("OneTimeOfferCrystal" + pack, GetOneTimeOffer(pack)+1);
	}

	public int GetCollectLucky()
	{
		return PlayerPrefs.GetInt("Elucy", 0);
	}

	public void SetCollectLucky(int value = 1)
	{
		if (value != 0)
		{
			PlayerPrefs.SetInt("Elucy", GetCollectLucky() + value);
		}
		else
		{
			PlayerPrefs.SetInt("Elucy", 0);
		}
	}

	public int GetClickSkin(int typeShip)
	{
		return PlayerPrefs.GetInt("ClickSkinNoti" + typeShip, 0);
	}

	public void SetClickSkin(int typeShip, int value)
	{
		PlayerPrefs.SetInt("ClickSkinNoti" + typeShip, value);
	}

	/// <summary>
	/// Adds the stored pass value for each campaign level from 1 to the current level, counting an
	/// unset level as 1, then the special level and special skin flags for indices 0 to 10.
	/// </summary>
	public int GetUserStar()
	{
		int remainStar = 0;
		for (int levelMulti = 1; levelMulti <= DecodeData.Get(GAMESTATE.LEVEL, 1); levelMulti++)
		{
			remainStar += DecodeData.Get(GAMESTATE.PASS_CAMPAIGN + levelMulti, 1);
		}
		for (int levelSpec = 0; levelSpec <= 10; levelSpec++)
		{
			remainStar += GetPassLevelSpecial(levelSpec);
			remainStar += GetPassSkinSpecial(levelSpec);
		}
		return remainStar;
	}

	public static void CheckResetPVPRandomShip()
	{
		if (ItemManager.pvpRandomShip != -1)
		{
			ItemManager.pvpRandomShip = -1;
		}
	}

	public static bool IsPVPRandomShip()
	{
		return ItemManager.pvpRandomShip != -1;
	}

	/// <summary>
	/// Changes the config in place only while a random ship is set, and only for 2 or 4 players;
	/// any other player count keeps its pvpType.
	/// </summary>
	public static void ParsePvPRandomConfig(ref PvPGameConfig config)
	{
		if (ItemManager.IsPVPRandomShip())
		{
			if (config.maxPlayer == 2)
			{
				config.pvpType = PVPType.PVP1vs1Random;
			}
			else if (config.maxPlayer == 4)
			{
				config.pvpType = PVPType.PVP1vs3Random;
			}
		}
	}
}
