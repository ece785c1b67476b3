/*
 * Copies a large set of PlayerPrefs entries into a SyncData object and writes such an object back,
 * so player progress can be captured and restored as one value. GetAllPlayerPrefData and
 * SetAllPlayerPrefData use mirrored key schemes: fixed names, numbered keys built by appending an
 * index, and GAMESTATE or UpgradeWP key builders. A key changed in one method must be changed in
 * the other, or values split across two keys. The public static limits size the arrays and bound
 * the numbered loops on both sides. At the end of a restore, CovertData may run once to copy plain
 * integer values into the GAMESTATE keys through DecodeData.
 */
using System.Text;
using UnityEngine;
/// <summary>
/// Every member is static and no instance state exists. The limits below are public and writable,
/// so changing one resizes arrays and moves loop bounds in both the read and the write.
/// </summary>
public class SyncDataUtil
{
    /// <summary>
    /// Campaign level count. It sizes passCampains, highScores, starBoss and PassCampaignDC and
    /// bounds the CrystalDrop inner loop, which fixes keys such as PassCampaign1 to
    /// PassCampaign148. Raising it reads and writes more numbered keys. Lowering it leaves the
    /// higher keys untouched in PlayerPrefs.
    /// </summary>
    public static int MAX_LEVEL = 148;
    /// <summary>
    /// Sizes archiverment, whose keys are 0-based, Archiverment0 to Archiverment27, unlike most
    /// numbered keys here.
    /// </summary>
    public static int MAX_ACHIVEMENT = 28;
    /// <summary>
    /// Loop bound for the keys AchieveClaimed0 to AchieveClaimed167. The read needs
    /// listAchievementClaimed to already hold this many slots. The write pads any missing slots
    /// with 0.
    /// </summary>
    public static int TOTAL_ACHIEVEMENT = 168;
    public static int PIECE_UNLOCK_GUN10 = 50;
    /// <summary>
    /// Loop bound for the boss chest claim keys, indices 0 to 36. Index 29 is mapped to a different
    /// suffix in both loops.
    /// </summary>
    public static int TOTAL_BOSS = 37;
    /// <summary>
    /// Bound for the PassLevelSpecial and PassSkinSpecial key pairs, numbered 1 to 10.
    /// passLevelSpecial and passLevelSpecialSkin must each hold at least this many entries.
    /// </summary>
    public static int MAX_LEVEL_SPECIAL = 10;
    public static int LIFE_TIME_MINI = 14;

    /// <summary>
    /// Number of SuperWing1 to SuperWing5 string keys. wingSuper needs at least this many slots for
    /// both the read and the write.
    /// </summary>
    public static int MAX_WING = 5;
    /// <summary>
    /// Sizes the miniship arrays and their DC string twins, with keys numbered 1 to 8.
    /// </summary>
    public static int MAX_DRONE = 8;
    /// <summary>
    /// Sizes skills and skinDC at 50. The 10 by 3 key loops touch only the first 30 slots, so the
    /// rest stay 0 or null.
    /// </summary>
    public static int MAX_SKIN = 50;

    public static int LIMIT_POWER = 4;
    public static int minLevelToJoinClan = 20;
    public static int[] maxValueCr = new int[] { 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6, 6, 6, 7, 7, 7, 7, 7, 7, 7, 7, 7, 7, 8, 8, 8, 8 };
    /// <summary>
    /// Builds a fresh SyncData from the local PlayerPrefs store. Each field is read by key with a
    /// fallback, so a missing key does not throw. An explicit default is used where one is given;
    /// otherwise Unity returns 0 for GetInt and an empty string for GetString. Arrays sized here
    /// are allocated fresh. Arrays that are filled but not allocated here must already exist on the
    /// new SyncData.
    /// </summary>
    public static SyncData GetAllPlayerPrefData()
    {
        SyncData data = new SyncData();
        // The device id comes from SavedGameManager rather than PlayerPrefs. SetAllPlayerPrefData
        // does not write it back, so a restored snapshot leaves the local device id as it is.
        data.deviceId = SavedGameManager.GetDeviceId();
        data.syncCounter = PlayerPrefs.GetInt("syncCounter", 0);
        data.reinstallSyncCounter = PlayerPrefs.GetInt("reinstallSyncCounter", 0);

        data.gold = PlayerPrefs.GetInt("Gold", 0);
        data.crystals = PlayerPrefs.GetInt("TotalCrystal", 0);
        // Falls back to the level value the new SyncData already holds instead of a literal. A
        // missing Level key therefore keeps the SyncData default.
        data.level = PlayerPrefs.GetInt("Level", data.level);


        data.vipPoint = PlayerPrefs.GetInt("PointVip", 0);
        data.firstTutorialPass = PlayerPrefs.GetInt("firstTutorialPass", 0);

        // Numbered keys are 1-based while the array is 0-based: passCampains[0] holds
        // PassCampaign1 and passCampains[147] holds PassCampaign148. Most numbered loops below use
        // the same i minus 1 mapping.
        data.passCampains = new int[MAX_LEVEL];
        for (int i = 1; i <= data.passCampains.Length; i++)
        {
            data.passCampains[i - 1] = PlayerPrefs.GetInt("PassCampaign" + i, 0);
        }

        data.ownedShips = new int[10];
        for (int i = 1; i <= data.ownedShips.Length; i++)
        {
            // Ship keys come from UpgradeWP.GetSpaceShipPrefs, so the key text for ships 1 to 10
            // is defined there. The write side and CovertData make the same call and must stay in
            // step with this read.
            data.ownedShips[i - 1] = PlayerPrefs.GetInt(UpgradeWP.GetSpaceShipPrefs(i), 0);
        }

        data.indexSkins = new int[10];
        for (int i = 1; i <= data.indexSkins.Length; i++)
        {
            data.indexSkins[i - 1] = PlayerPrefs.GetInt("SkinActive" + i, 0);
        }

        // Unlike the other cards, the super time card defaults to 1 when its key is absent.
        // CovertData uses the same default.
        data.superTimeCard = PlayerPrefs.GetInt("CardTimeSuper", 1);
        data.damageCard = PlayerPrefs.GetInt("CardDamage", 0);
        data.powerCard = PlayerPrefs.GetInt("CardPower", 0);
        data.slowBulletCard = PlayerPrefs.GetInt("CardSnowBullet", 0);
        data.slowEnemyCard = PlayerPrefs.GetInt("CardSnowEnemy", 0);
        data.sheildTimeCard = PlayerPrefs.GetInt("CardSheildTime", 0);
        data.bomdamageCard = PlayerPrefs.GetInt("CardBombDamage", 0);
        data.luckyShipCard = PlayerPrefs.GetInt("CardLuckyShip", 0);

        data.eventCoins = PlayerPrefs.GetInt("Ccoin", 0);
        data.eventLevel = PlayerPrefs.GetInt("LevelEventC", 0);
        data.seeBossLevel = PlayerPrefs.GetInt("LevelBossSee", 0);


        // Keys are built by appending two integers with no separator: i = 2, j = 1 gives Skin21
        // and i = 10, j = 3 gives Skin103. Index advances once per pair, so index = (i - 1) * 3 +
        // (j - 1). Skin21 lands in slot 3 and the last pair fills slot 29.
        data.skills = new int[MAX_SKIN];
        int index = 0;
        for (int i = 1; i <= 10; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                data.skills[index] = PlayerPrefs.GetInt("Skin" + i + j, 0);
                index++;
            }
        }

        // High scores follow the same rule of 1-based keys and 0-based slots as PassCampaign:
        // HighScore1 is highScores[0].
        data.highScores = new int[SyncDataUtil.MAX_LEVEL];
        for (int i = 1; i <= data.highScores.Length; i++)
        {
            data.highScores[i - 1] = PlayerPrefs.GetInt("HighScore" + i, 0);
        }

        data.litmitPowers = new int[10];
        for (int i = 1; i <= data.litmitPowers.Length; i++)
        {
            data.litmitPowers[i - 1] = PlayerPrefs.GetInt("LimitPower" + i, 0);
        }

        data.numSpaceships = new int[10];
        for (int i = 1; i <= data.numSpaceships.Length; i++)
        {
            data.numSpaceships[i - 1] = PlayerPrefs.GetInt("NumSpaceship" + i, 0);
        }

        data.powerUpSpaceships = new int[10];
        for (int i = 1; i <= data.powerUpSpaceships.Length; i++)
        {
            data.powerUpSpaceships[i - 1] = PlayerPrefs.GetInt("PowerUpShip" + i, 0);
        }

        data.x2Inapps = new int[6];
        for (int i = 1; i <= data.x2Inapps.Length; i++)
        {
            data.x2Inapps[i - 1] = PlayerPrefs.GetInt("x2Inapp" + i, 0);
        }

        data.goldInvites = new int[4];
        for (int i = 1; i <= data.goldInvites.Length; i++)
        {
            data.goldInvites[i - 1] = PlayerPrefs.GetInt("GoldInvite" + i, 0);
        }

        // Missing string keys fall back to readable markers, NoName and empty, instead of an empty
        // string. The write side stores these markers back as they are.
        data.userName = PlayerPrefs.GetString("NameUser", "NoName");
        data.currentID = PlayerPrefs.GetString("currentID", "empty");
        data.currentVRs = PlayerPrefs.GetString("currentVRs", "empty");
        data.activeCard = PlayerPrefs.GetInt("ActiveCard", 0);
        data.activeDay = PlayerPrefs.GetInt("ActiveDay", 0);
        data.activeBoomItem = PlayerPrefs.GetInt("ActiveItemBoom", 0);
        data.activeInviItem = PlayerPrefs.GetInt("ActiveItemInvi", 0);
        data.activeLife = PlayerPrefs.GetInt("ActiveLife", 0);
        data.allDayReturn = PlayerPrefs.GetInt("AllDayReturn", 0);


        data.archiverment = new int[MAX_ACHIVEMENT];
        // This loop is 0-based on both sides: archiverment[0] holds Archiverment0. Its keys
        // therefore start one lower than the PassCampaign-style keys.
        for (int i = 0; i < data.archiverment.Length; i++)
        {
            data.archiverment[i] = PlayerPrefs.GetInt("Archiverment" + i, 0);
        }

        // From here on, most reads give no default, so Unity's own default of 0 applies to any key
        // that was never saved.
        data.begin = PlayerPrefs.GetInt("Begin");
        data.clickFour = PlayerPrefs.GetInt("ClickFour");
        data.clickOne = PlayerPrefs.GetInt("ClickOne");
        data.clickThree = PlayerPrefs.GetInt("ClickThree");
        data.clickTwo = PlayerPrefs.GetInt("ClickTwo");
        data.combatPower = PlayerPrefs.GetInt("CombatPower");
        data.coutBoosterUse = PlayerPrefs.GetInt("coutBoosterUse");
        data.coutChickenKill = PlayerPrefs.GetInt("coutChickenKill");
        data.coutMake = PlayerPrefs.GetInt("CoutMake");
        // CrystalDrop14 is the same key that the crystalDrops loop below builds for i = 1, j = 4.
        // crystalDrop14 and crystalDrops[3] therefore read the same stored value.
        data.crystalDrop14 = PlayerPrefs.GetInt("CrystalDrop14");
        data.day = PlayerPrefs.GetInt("Day");
        data.dayReturn = PlayerPrefs.GetInt("DayReturn");
        data.DTBoss = PlayerPrefs.GetInt("DTBoss");
        data.DTCampaign = PlayerPrefs.GetInt("DTCampaign");
        data.DTEndless = PlayerPrefs.GetInt("DTEndless");
        data.DTPVP = PlayerPrefs.GetInt("DTPVP");
        data.firstLoginFB = PlayerPrefs.GetInt("FirstLoginFB");

        data.gold = PlayerPrefs.GetInt("Gold");
        data.mileStoneWave = PlayerPrefs.GetInt("mileStoneWave");
        data.highestEndlessWave = PlayerPrefs.GetInt("highestEndlessWave");

        data.isBottom = PlayerPrefs.GetInt("IsBottom");
        data.isTouch = PlayerPrefs.GetInt("IsTouch");
        data.itemSale = PlayerPrefs.GetInt("ItemSale");
        data.levelBoss = PlayerPrefs.GetInt("LevelBoss");
        data.levelBossCheck = PlayerPrefs.GetInt("LevelBossCheck");

        data.LoseMulti2Player = PlayerPrefs.GetInt("LoseMulti2");
        data.LoseMulti4Player = PlayerPrefs.GetInt("LoseMulti4");
        data.maxStagePassEndless = PlayerPrefs.GetInt("maxStagePassEndless");

        data.music = PlayerPrefs.GetInt("Music");
        data.newGame = PlayerPrefs.GetInt("NewGame");
        data.numBoom = PlayerPrefs.GetInt("NumBoom");
        data.numLife = PlayerPrefs.GetInt("NumLife");
        data.numPower = PlayerPrefs.GetInt("NumPower");
        data.numShield = PlayerPrefs.GetInt("NumShield");
        data.numSpin = PlayerPrefs.GetInt("NumSpin");
        data.numSuper = PlayerPrefs.GetInt("NumSuper");
        data.rateGame = PlayerPrefs.GetInt("RateGame");
        data.removeAdsNew = PlayerPrefs.GetInt("RemoveAdsNew");
        data.saveGame = PlayerPrefs.GetInt("SaveGameNew");


        data.saveLife = PlayerPrefs.GetInt("SaveLife");
        data.saveNumOfWave = PlayerPrefs.GetInt("SaveNumOfWave");
        data.savePower = PlayerPrefs.GetInt("SavePower");
        data.saveScore = PlayerPrefs.GetInt("SaveScore");
        data.saveTime = PlayerPrefs.GetInt("SaveTime");
        data.saveTypeShip = PlayerPrefs.GetInt("SaveTypeShip");
        data.endlessWaveIndex = PlayerPrefs.GetInt("EndlessWaveIndex");
        data.secFreeSpin = PlayerPrefs.GetInt("SecFreeSpinNew");
        data.sound = PlayerPrefs.GetInt("Sound");
        data.startPacks = new int[4];
        for (int i = 1; i <= data.startPacks.Length; i++)
        {
            data.startPacks[i - 1] = PlayerPrefs.GetInt("StartPackNew" + i, 0);
        }
        data.sumStar = PlayerPrefs.GetInt("SumStar");
        // The key text ends with a space, and the matching SetInt uses the identical string.
        // Changing one without the other splits the value across two keys.
        data.timeSale = PlayerPrefs.GetInt("TimeSale ");
        data.timesKillboss = PlayerPrefs.GetInt("timesKillboss");
        data.timesPassWaveCampaign = PlayerPrefs.GetInt("timesPassWaveCampaign");
        data.timesPlayEndless = PlayerPrefs.GetInt("timesPlayEndless");
        data.timesPlayPVP = PlayerPrefs.GetInt("timesPlayPVP");
        data.timesRollLuckySpin = PlayerPrefs.GetInt("timesRollLuckySpin");
        data.timesUpgradeSpaceship = PlayerPrefs.GetInt("timesUpgradeSpaceship");
        data.timesVictoryCampaign = PlayerPrefs.GetInt("timesVictoryCampaign");
        data.unityGraphicsQuality = PlayerPrefs.GetInt("UnityGraphicsQuality");
        data.winMulti2Player = PlayerPrefs.GetInt("WinMulti2");
        data.winMulti4Player = PlayerPrefs.GetInt("WinMulti4");
        data.x2Crystal = PlayerPrefs.GetInt("x2Crystal");
        data.x2Gold = PlayerPrefs.GetInt("x2Gold");
        data.year = PlayerPrefs.GetInt("Year");
        data.checkEvent = PlayerPrefs.GetInt("CheckEvent");
        data.language = PlayerPrefs.GetInt("Language");
        data.vip = PlayerPrefs.GetInt("Vip");
        data.collectVips = new int[12];
        for (int i = 1; i <= data.collectVips.Length; i++)
        {
            data.collectVips[i - 1] = PlayerPrefs.GetInt("CollectVip" + i, 0);
        }
        data.rankPoint = PlayerPrefs.GetInt("RankPoint");

        data.wave = PlayerPrefs.GetInt("wave");
        data.claimLeague1 = PlayerPrefs.GetInt("claim1");
        data.claimLeague2 = PlayerPrefs.GetInt("claim2");
        data.claimLeague3 = PlayerPrefs.GetInt("claim3");
        data.claimLeague4 = PlayerPrefs.GetInt("claim4");
        data.claimLeague5 = PlayerPrefs.GetInt("claim5");
        data.tscore = PlayerPrefs.GetInt("ttscore");
        data.mbscore = PlayerPrefs.GetInt("mbscore");

        data.playerOnTop = PlayerPrefs.GetInt("playerOnTop");
        data.checkAdShowFirstOpen = PlayerPrefs.GetInt("checkAdShowFirstOpen");
        data.highWaveTournament = PlayerPrefs.GetInt("HighWaveTournament");
        data.loseMulti4Pvp = PlayerPrefs.GetInt("LoseMulti4Pvp");
        data.winMulti4PvP = PlayerPrefs.GetInt("WinMulti4PvP");
        data.levelBossCheck_v2 = PlayerPrefs.GetInt("LevelBossCheck_v2");
        data.rankPvP = PlayerPrefs.GetInt("RankPvP");
        data.claimVideo = PlayerPrefs.GetInt("ClaimVideo");
        data.checkFree = PlayerPrefs.GetInt("CheckFree");
        data.isCountSpin = PlayerPrefs.GetInt("IsCountSpin");

        data.highScoreKey = PlayerPrefs.GetInt("highScoreKey");

        data.coutSpinS8 = PlayerPrefs.GetInt("CoutSpinS8");
        data.checkupdate_v2 = PlayerPrefs.GetInt("checkupdate_v2");
        // Star counts per campaign level follow the usual mapping, so StarBoss1 to StarBoss148
        // fill slots 0 to 147.
        data.starBoss = new int[MAX_LEVEL];
        for (int i = 1; i <= data.starBoss.Length; i++)
        {
            data.starBoss[i - 1] = PlayerPrefs.GetInt("StarBoss" + i, 0);
        }


        // Three blocks of MAX_LEVEL entries are laid end to end: slot = (i - 1) * MAX_LEVEL + (j -
        // 1). With MAX_LEVEL 148, i = 2 and j = 5 gives key CrystalDrop25 in slot 152, and the
        // last key, CrystalDrop3148, fills slot 443. Since i is a single digit, the digits after
        // it are always j, so the keys stay distinct.
        data.crystalDrops = new int[3 * MAX_LEVEL];
        int dropIndex = 0;
        for (int i = 1; i <= 3; i++)
        {
            for (int j = 1; j <= MAX_LEVEL; j++)
            {
                data.crystalDrops[dropIndex] = PlayerPrefs.GetInt("CrystalDrop" + i + j, 0);
                dropIndex++;
            }
        }





        // claimItemDailyQuest, progressItemDailyQuest and idItemDailyQuest are not allocated in
        // this method, so they must already exist on the new SyncData. The length of the first
        // drives all three, so the other two must be at least as long. Each key is a GAMESTATE
        // prefix plus a 1-based number.
        for (int i = 1; i <= data.claimItemDailyQuest.Length; i++)
        {
            data.claimItemDailyQuest[i - 1] = PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + i, 0);
            data.progressItemDailyQuest[i - 1] = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + i, 0);
            data.idItemDailyQuest[i - 1] = PlayerPrefs.GetInt(GAMESTATE.PREF_ITEM_QUEST_ID + i, 0);
        }
        // Only the claim flags for quests 1, 3 and 5 are read, each under the shared prefix with
        // that number appended.
        data.claimDailyQuest1 = PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 1, 0);
        data.claimDailyQuest3 = PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 3, 0);
        data.claimDailyQuest5 = PlayerPrefs.GetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 5, 0);
        data.timeJoinTournament = PlayerPrefs.GetInt("timeJoinTournament", 0);
        data.timeJoinEvent = PlayerPrefs.GetInt("timeJoinEvent", 0);
        data.timeWinPVPConsecutive = PlayerPrefs.GetInt("timeWinPVPConsecutive", 0);
        data.ownSkinSpaceship = PlayerPrefs.GetInt("ownSkinSpaceship", 0);
        data.ownDrone = PlayerPrefs.GetInt("ownDrone", 0);
        data.collectQuestItem = PlayerPrefs.GetInt("collectQuestItem", 0);
        data.playWorldBoss = PlayerPrefs.GetInt("playWorldBoss", 0);
        data.getFBFriend = PlayerPrefs.GetInt("getFBFriend", 0);
        data.getPVPRankLevel = PlayerPrefs.GetInt("getPVPRankLevel", 0);
        // Keys are 0-based, AchieveClaimed0 to AchieveClaimed167. listAchievementClaimed is not
        // allocated here, so it must hold at least TOTAL_ACHIEVEMENT entries, or the loop throws
        // IndexOutOfRangeException.
        for (int i = 0; i < TOTAL_ACHIEVEMENT; i++)
        {
            data.listAchievementClaimed[i] = PlayerPrefs.GetInt("AchieveClaimed" + i, 0);
        }
        data.firstSwipShip = PlayerPrefs.GetInt("FirstSwipShip", 0);
        for (int i = 0; i < TOTAL_BOSS; i++)
        {
            // The key suffix is the index itself, except at index 29, which uses 1000. Index 28
            // reads the prefix plus 28, index 29 reads the prefix plus 1000, and index 30 reads
            // the prefix plus 30. The write loop applies the same mapping, so the two must change
            // together.
            data.claimChestBoss[i] = PlayerPrefs.GetInt(GAMESTATE.CLAIM_CHEST_BOSS + (i == 29 ? "1000" : (i + "")), 0);
        }
        // Chest and piece values are copied as whole strings under GAMESTATE keys, with no parsing
        // in this method.
        data.epicChest = PlayerPrefs.GetString(GAMESTATE.EPIC_CHEST);
        data.normalChest = PlayerPrefs.GetString(GAMESTATE.NORMAL_CHEST);
        data.piece = PlayerPrefs.GetString(GAMESTATE.PIECE);
        for (int i = 1; i <= MAX_WING; i++)
        {
            // wingSuper is not allocated here and needs at least MAX_WING slots. SuperWing1 fills
            // slot 0.
            data.wingSuper[i - 1] = PlayerPrefs.GetString("SuperWing" + i);
        }
        data.wingSuperUsing = PlayerPrefs.GetString("SuperWingUsing");
        data.ticketMiniship = PlayerPrefs.GetString("TicketMiniship");
        data.bestTimeEndless = PlayerPrefs.GetInt("BestTimeEndless", 0);
        // Defaults to 1 like the super time card, not 0.
        data.gun10StateEndless = PlayerPrefs.GetInt(GAMESTATE.STATE_GUN10_ENDLESS, 1);

        data.goldSubscription = PlayerPrefs.GetInt("Golden_Subscription", 0);
        data.totalDayInGoldSubscription = PlayerPrefs.GetInt("TotalDayInGoldSubscription", 0);
        // The timestamp key is the enum member's name as produced by ToString. Renaming the
        // SubscriptionState member therefore changes the key, and the value stored under the old
        // name is no longer found.
        data.timeGetGoldSubscription = PlayerPrefs.GetString(SubscriptionState.GoldenSubscription.ToString());

        data.crystalSubscription = PlayerPrefs.GetInt("Crystal_Subcription", 0);
        data.totalDayInCrystalSubscription = PlayerPrefs.GetInt("TotalDayInCrystalSubscription", 0);
        data.timeGetCrystalSubscription = PlayerPrefs.GetString(SubscriptionState.CrystalSubcription.ToString());
        data.legendarySubscription = PlayerPrefs.GetInt("Legendary_Subscription", 0);
        data.totalDayInCrystalSubscription = PlayerPrefs.GetInt("TotalDayInLegendarySubscription", 0);
        data.timeGetLegendarySubscription = PlayerPrefs.GetString(SubscriptionState.LegendarySubscription.ToString());
        // Keys are numbered from 1 while slots start at 0: passLevelSpecial[0] holds
        // PassLevelSpecial1. Both target arrays are not allocated here and need at least
        // MAX_LEVEL_SPECIAL entries.
        for (int i = 0; i < MAX_LEVEL_SPECIAL; i++)
        {
            data.passLevelSpecial[i] = PlayerPrefs.GetInt("PassLevelSpecial" + (i + 1).ToString());
            data.passLevelSpecialSkin[i] = PlayerPrefs.GetInt("PassSkinSpecial" + (i + 1).ToString());
        }
        data.secWeekyQuest = PlayerPrefs.GetInt("SecWeekyQuest");

        data.CheckClaimEndLess = PlayerPrefs.GetInt("CheckClaimEndLess");
        data.FriendListB = PlayerPrefs.GetString("FriendListB", string.Empty);
        data.ticket = PlayerPrefs.GetString(GAMESTATE.TICKET);

        // Owned miniships and their power levels are sized by MAX_DRONE, with keys MiniShip1 to
        // MiniShip8 and PowerMiniShip1 to PowerMiniShip8.
        data.ownedMiniships = new int[MAX_DRONE];
        for (int i = 1; i <= data.ownedMiniships.Length; i++)
        {
            data.ownedMiniships[i - 1] = PlayerPrefs.GetInt("MiniShip" + (i).ToString(), 0);
        }

        data.powerMiniships = new int[MAX_DRONE];
        for (int i = 1; i <= data.powerMiniships.Length; i++)
        {
            data.powerMiniships[i - 1] = PlayerPrefs.GetInt("PowerMiniShip" + (i).ToString(), 0);
        }
        data.cardDroneTime = PlayerPrefs.GetInt("CardDroneTime", 0);
        data.cardQuestDrop = PlayerPrefs.GetInt("CardQuestDrop", 0);

        data.countClickRewardedVideo = PlayerPrefs.GetInt("CountClickRewardedVideo", 0);
        data.countOpenRewardedVideo = PlayerPrefs.GetInt("CountOpenRewardedVideo", 0);
        data.countViewRewardedVideo = PlayerPrefs.GetInt("CountViewRewardedVideo", 0);
        // rewardPVPRank is not allocated here, so its existing length decides how many
        // RewardPVPRank keys are read, starting at RewardPVPRank1.
        for (int i = 1; i <= data.rewardPVPRank.Length; i++)
        {
            data.rewardPVPRank[i - 1] = PlayerPrefs.GetInt("RewardPVPRank" + i, 0);
        }
        // The DC fields below read GAMESTATE keys as raw strings. CovertData fills these same keys
        // through DecodeData.Set with int values from the plain keys. Each DC field thus pairs
        // with a plain field read above, such as goldDC with gold and LevelDC with level. The
        // strings are copied as stored, with no decoding in this method.
        data.goldDC = PlayerPrefs.GetString(GAMESTATE.GOLD);
        data.CrystalDC = PlayerPrefs.GetString(GAMESTATE.CRYSTAl);
        data.LevelDC = PlayerPrefs.GetString(GAMESTATE.LEVEL);
        // Sized by MAX_LEVEL and filled from GAMESTATE.PASS_CAMPAIGN plus 1 to 148. It is the
        // string twin of passCampains.
        data.PassCampaignDC = new string[MAX_LEVEL];
        for (int i = 1; i <= MAX_LEVEL; i++)
        {
            data.PassCampaignDC[i - 1] = PlayerPrefs.GetString(GAMESTATE.PASS_CAMPAIGN + i);
        }
        data.vipPointDC = PlayerPrefs.GetString(GAMESTATE.VIP_POINT);
        data.vipDC = PlayerPrefs.GetString(GAMESTATE.VIP);
        data.miniShipDC = new string[MAX_DRONE];
        for (int i = 1; i <= MAX_DRONE; i++)
        {
            data.miniShipDC[i - 1] = PlayerPrefs.GetString(GAMESTATE.MINI_SHIP + i);
        }
        data.powerMiniShipDC = new string[MAX_DRONE];
        for (int i = 1; i <= MAX_DRONE; i++)
        {
            data.powerMiniShipDC[i - 1] = PlayerPrefs.GetString(GAMESTATE.POWER_MINI_SHIP + i);
        }
        data.spaceShipDC = new string[10];
        for (int i = 1; i <= 10; i++)
        {
            // Uses GetSpaceShipPrefsNew, not GetSpaceShipPrefs, so these are the ship keys that
            // CovertData writes, distinct from the ownedShips keys.
            data.spaceShipDC[i - 1] = PlayerPrefs.GetString(UpgradeWP.GetSpaceShipPrefsNew(i));
        }
        data.limitPowerDC = new string[10];
        for (int i = 1; i <= 10; i++)
        {
            data.limitPowerDC[i - 1] = PlayerPrefs.GetString(GAMESTATE.LIMIT_POWER + i);
        }
        data.powerUpDC = new string[10];
        for (int i = 1; i <= 10; i++)
        {
            data.powerUpDC[i - 1] = PlayerPrefs.GetString(GAMESTATE.POWER_UP_SHIP + i);
        }
        // Same 10 by 3 key loop as skills, with the same index formula. Slots 30 to 49 stay null.
        data.skinDC = new string[MAX_SKIN];
        int skinIndex = 0;
        for (int i = 1; i <= 10; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                data.skinDC[skinIndex] = PlayerPrefs.GetString(GAMESTATE.SKIN + i + j);
                skinIndex++;
            }
        }
        data.cardSuperTimeDC = PlayerPrefs.GetString(GAMESTATE.CARD_SUPER_TIME);
        data.cardDamageDC = PlayerPrefs.GetString(GAMESTATE.CARD_DAMAGE);
        data.cardPowerDC = PlayerPrefs.GetString(GAMESTATE.CARD_POWER);
        data.cardSlowBulletDC = PlayerPrefs.GetString(GAMESTATE.CARD_SLOW_BULLET);
        data.cardSlowEnemyDC = PlayerPrefs.GetString(GAMESTATE.CARD_SLOW_ENEMY);
        data.cardSheildTimeDC = PlayerPrefs.GetString(GAMESTATE.CARD_SHEILD_TIME);
        data.cardBombDameDC = PlayerPrefs.GetString(GAMESTATE.CARD_BOMB_DAME);
        data.cardDroneTimeDC = PlayerPrefs.GetString(GAMESTATE.CARD_DRONE_TIME);
        data.cardQuesrDropDC = PlayerPrefs.GetString(GAMESTATE.CARD_QUEST_DROP);
        data.cardLuckyShipDC = PlayerPrefs.GetString(GAMESTATE.CARD_LUCKY_SHIP);
        data.pvpPointDC = PlayerPrefs.GetString(GAMESTATE.PVP_POINT);
        data.levelBossDC = PlayerPrefs.GetString(GAMESTATE.LEVEL_BOSS);
        // Both markers are read here as plain strings. SetAllPlayerPrefData writes them back the
        // same way, and separately checks a FirsTimeSyncData flag as an int through
        // DecodeData.Get.
        data.firsTimeSyncData = PlayerPrefs.GetString("FirsTimeSyncData");
        data.firsTimeConvertData = PlayerPrefs.GetString("FirsTimeConvertData");

        return data;
    }

    /// <summary>
    /// Writes a SyncData back into PlayerPrefs under the same keys GetAllPlayerPrefData reads. Each
    /// array except PassCampaignDC must be non-null, because its length is read directly. The
    /// fixed-count loops also need skills and skinDC to hold at least 30 entries, and wingSuper,
    /// passLevelSpecial and passLevelSpecialSkin to hold their MAX counts. It ends with a
    /// conditional one-time conversion into DecodeData keys.
    /// </summary>
    public static void SetAllPlayerPrefData(SyncData data)
    {
        PlayerPrefs.SetInt("syncCounter", data.syncCounter);
        PlayerPrefs.SetInt("reinstallSyncCounter", data.reinstallSyncCounter);
        PlayerPrefs.SetInt("Gold", data.gold);
        PlayerPrefs.SetInt("TotalCrystal", data.crystals);
        PlayerPrefs.SetInt("Level", data.level);

        PlayerPrefs.SetInt("firstTutorialPass", data.firstTutorialPass);
        PlayerPrefs.SetInt("PointVip", data.vipPoint);

        // Loops driven by array length write as many keys as the incoming array has entries. A
        // longer passCampains would create PassCampaign149 and beyond, and a shorter one leaves
        // the higher keys untouched.
        for (int i = 1; i <= data.passCampains.Length; i++)
        {
            PlayerPrefs.SetInt("PassCampaign" + i, data.passCampains[i - 1]);
        }
        for (int i = 1; i <= data.ownedShips.Length; i++)
        {

            PlayerPrefs.SetInt(UpgradeWP.GetSpaceShipPrefs(i), data.ownedShips[i - 1]);
        }

        for (int i = 1; i <= data.indexSkins.Length; i++)
        {
            PlayerPrefs.SetInt("SkinActive" + i, data.indexSkins[i - 1]);
        }
        PlayerPrefs.SetInt("CardTimeSuper", data.superTimeCard);
        PlayerPrefs.SetInt("CardDamage", data.damageCard);
        PlayerPrefs.SetInt("CardPower", data.powerCard);
        PlayerPrefs.SetInt("CardSnowBullet", data.slowBulletCard);
        PlayerPrefs.SetInt("CardSnowEnemy", data.slowEnemyCard);
        PlayerPrefs.SetInt("CardSheildTime", data.sheildTimeCard);
        PlayerPrefs.SetInt("CardBombDamage", data.bomdamageCard);
        PlayerPrefs.SetInt("CardLuckyShip", data.luckyShipCard);
        PlayerPrefs.SetInt("Ccoin", data.eventCoins);
        PlayerPrefs.SetInt("LevelEventC", data.eventLevel);
        PlayerPrefs.SetInt("LevelBossSee", data.seeBossLevel);

        // Writes back the 30 skin keys with index = (i - 1) * 3 + (j - 1), mirroring the read.
        // skills needs at least 30 entries.
        int index = 0;
        for (int i = 1; i <= 10; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                PlayerPrefs.SetInt("Skin" + i + j, data.skills[index]);
                index++;
            }
        }

        for (int i = 1; i <= data.highScores.Length; i++)
        {
            PlayerPrefs.SetInt("HighScore" + i, data.highScores[i - 1]);
        }

        for (int i = 1; i <= data.litmitPowers.Length; i++)
        {
            PlayerPrefs.SetInt("LimitPower" + i, data.litmitPowers[i - 1]);
        }
        for (int i = 1; i <= data.numSpaceships.Length; i++)
        {
            PlayerPrefs.SetInt("NumSpaceship" + i, data.numSpaceships[i - 1]);
        }
        for (int i = 1; i <= data.powerUpSpaceships.Length; i++)
        {
            PlayerPrefs.SetInt("PowerUpShip" + i, data.powerUpSpaceships[i - 1]);
        }
        for (int i = 1; i <= data.x2Inapps.Length; i++)
        {
            PlayerPrefs.SetInt("x2Inapp" + i, data.x2Inapps[i - 1]);
        }
        for (int i = 1; i <= data.goldInvites.Length; i++)
        {
            PlayerPrefs.SetInt("GoldInvite" + i, data.goldInvites[i - 1]);
        }
        PlayerPrefs.SetString("NameUser", data.userName);
        PlayerPrefs.SetString("currentID", data.currentID);
        PlayerPrefs.SetString("currentVRs", data.currentVRs);
        PlayerPrefs.SetInt("ActiveCard", data.activeCard);
        PlayerPrefs.SetInt("ActiveDay", data.activeDay);
        PlayerPrefs.SetInt("ActiveItemBoom", data.activeBoomItem);
        PlayerPrefs.SetInt("ActiveItemInvi", data.activeInviItem);
        PlayerPrefs.SetInt("ActiveLife", data.activeLife);
        PlayerPrefs.SetInt("AllDayReturn", data.allDayReturn);

        // Mirrors the 0-based read: archiverment[i] goes to Archiverment i, starting at
        // Archiverment0.
        for (int i = 0; i < data.archiverment.Length; i++)
        {
            PlayerPrefs.SetInt("Archiverment" + i, data.archiverment[i]);
        }

        PlayerPrefs.SetInt("Begin", data.begin);
        PlayerPrefs.SetInt("ClickFour", data.clickFour);
        PlayerPrefs.SetInt("ClickOne", data.clickOne);
        PlayerPrefs.SetInt("ClickThree", data.clickThree);
        PlayerPrefs.SetInt("ClickTwo", data.clickTwo);
        PlayerPrefs.SetInt("CombatPower", data.combatPower);
        PlayerPrefs.SetInt("coutBoosterUse", data.coutBoosterUse);
        PlayerPrefs.SetInt("coutChickenKill", data.coutChickenKill);
        PlayerPrefs.SetInt("CoutMake", data.coutMake);
        // CrystalDrop14 is written here and again by the crystalDrops loop below as its i = 1, j =
        // 4 key. The later write, from crystalDrops[3], is the value that remains.
        PlayerPrefs.SetInt("CrystalDrop14", data.crystalDrop14);
        PlayerPrefs.SetInt("Day", data.day);
        PlayerPrefs.SetInt("DayReturn", data.dayReturn);
        PlayerPrefs.SetInt("DTBoss", data.DTBoss);
        PlayerPrefs.SetInt("DTCampaign", data.DTCampaign);
        PlayerPrefs.SetInt("DTEndless", data.DTEndless);
        PlayerPrefs.SetInt("DTPVP", data.DTPVP);
        PlayerPrefs.SetInt("FirstLoginFB", data.firstLoginFB);
        PlayerPrefs.SetInt("mileStoneWave", data.mileStoneWave);
        PlayerPrefs.SetInt("highestEndlessWave", data.highestEndlessWave);


        PlayerPrefs.SetInt("IsBottom", data.isBottom);
        PlayerPrefs.SetInt("IsTouch", data.isTouch);
        PlayerPrefs.SetInt("ItemSale", data.itemSale);
        PlayerPrefs.SetInt("LevelBoss", data.levelBoss);
        PlayerPrefs.SetInt("LevelBossCheck", data.levelBossCheck);
        PlayerPrefs.SetInt("LoseMulti2", data.LoseMulti2Player);
        PlayerPrefs.SetInt("LoseMulti4", data.LoseMulti4Player);

        PlayerPrefs.SetInt("maxStagePassEndless", data.maxStagePassEndless);
        PlayerPrefs.SetInt("Music", data.music);
        PlayerPrefs.SetInt("NewGame", data.newGame);
        PlayerPrefs.SetInt("NumBoom", data.numBoom);
        PlayerPrefs.SetInt("NumLife", data.numLife);
        PlayerPrefs.SetInt("NumPower", data.numPower);
        PlayerPrefs.SetInt("NumShield", data.numShield);
        PlayerPrefs.SetInt("NumSpin", data.numSpin);
        PlayerPrefs.SetInt("NumSuper", data.numSuper);
        PlayerPrefs.SetInt("RateGame", data.rateGame);
        PlayerPrefs.SetInt("RemoveAdsNew", data.removeAdsNew);

        PlayerPrefs.SetInt("SaveGameNew", data.saveGame);
        PlayerPrefs.SetInt("SaveLife", data.saveLife);
        PlayerPrefs.SetInt("SaveNumOfWave", data.saveNumOfWave);
        PlayerPrefs.SetInt("SavePower", data.savePower);
        PlayerPrefs.SetInt("SaveScore", data.saveScore);
        PlayerPrefs.SetInt("SaveTime", data.saveTime);
        PlayerPrefs.SetInt("SaveTypeShip", data.saveTypeShip);
        PlayerPrefs.SetInt("EndlessWaveIndex", data.endlessWaveIndex);
        PlayerPrefs.SetInt("SecFreeSpinNew", data.secFreeSpin);
        PlayerPrefs.SetInt("Sound", data.sound);
        for (int i = 1; i <= data.startPacks.Length; i++)
        {
            PlayerPrefs.SetInt("StartPackNew" + i, data.startPacks[i - 1]);
        }
        PlayerPrefs.SetInt("SumStar", data.sumStar);
        // Must use the same trailing-space key as the read in GetAllPlayerPrefData.
        PlayerPrefs.SetInt("TimeSale ", data.timeSale);
        PlayerPrefs.SetInt("timesKillboss", data.timesKillboss);
        PlayerPrefs.SetInt("timesPassWaveCampaign", data.timesPassWaveCampaign);
        PlayerPrefs.SetInt("timesPlayEndless", data.timesPlayEndless);
        PlayerPrefs.SetInt("timesPlayPVP", data.timesPlayPVP);
        PlayerPrefs.SetInt("timesRollLuckySpin", data.timesRollLuckySpin);
        PlayerPrefs.SetInt("timesUpgradeSpaceship", data.timesUpgradeSpaceship);
        PlayerPrefs.SetInt("timesVictoryCampaign", data.timesVictoryCampaign);
        PlayerPrefs.SetInt("UnityGraphicsQuality", data.unityGraphicsQuality);
        PlayerPrefs.SetInt("WinMulti2", data.winMulti2Player);
        PlayerPrefs.SetInt("WinMulti4", data.winMulti4Player);
        PlayerPrefs.SetInt("x2Crystal", data.x2Crystal);
        PlayerPrefs.SetInt("x2Gold", data.x2Gold);
        PlayerPrefs.SetInt("Year", data.year);
        PlayerPrefs.SetInt("CheckEvent", data.checkEvent);
        PlayerPrefs.SetInt("Language", data.language);
        PlayerPrefs.SetInt("Vip", data.vip);
        PlayerPrefs.SetInt("RankPoint", data.rankPoint);

        PlayerPrefs.SetInt("wave", data.wave);
        PlayerPrefs.SetInt("claim1", data.claimLeague1);
        PlayerPrefs.SetInt("claim2", data.claimLeague2);
        PlayerPrefs.SetInt("claim3", data.claimLeague3);
        PlayerPrefs.SetInt("claim4", data.claimLeague4);
        PlayerPrefs.SetInt("claim5", data.claimLeague5);
        PlayerPrefs.SetInt("ttscore", data.tscore);
        PlayerPrefs.SetInt("mbscore", data.mbscore);

        PlayerPrefs.SetInt("playerOnTop", data.playerOnTop);
        PlayerPrefs.SetInt("checkAdShowFirstOpen", data.checkAdShowFirstOpen);
        PlayerPrefs.SetInt("HighWaveTournament", data.highWaveTournament);
        PlayerPrefs.SetInt("LoseMulti4Pvp", data.loseMulti4Pvp);
        PlayerPrefs.SetInt("WinMulti4PvP", data.winMulti4PvP);
        PlayerPrefs.SetInt("LevelBossCheck_v2", data.levelBossCheck_v2);
        PlayerPrefs.SetInt("RankPvP", data.rankPvP);
        PlayerPrefs.SetInt("ClaimVideo", data.claimVideo);
        PlayerPrefs.SetInt("CheckFree", data.checkFree);
        PlayerPrefs.SetInt("IsCountSpin", data.isCountSpin);
        PlayerPrefs.SetInt("CoutSpinS8", data.coutSpinS8);
        PlayerPrefs.SetInt("highScoreKey", data.highScoreKey);
        PlayerPrefs.SetInt("checkupdate_v2", data.checkupdate_v2);


        for (int i = 1; i <= data.collectVips.Length; i++)
        {
            PlayerPrefs.SetInt("CollectVip" + i, data.collectVips[i - 1]);
        }
        for (int i = 1; i <= data.starBoss.Length; i++)
        {
            PlayerPrefs.SetInt("StarBoss" + i, data.starBoss[i - 1]);
        }

        // Walks the full 3 by MAX_LEVEL key grid whatever the incoming array length. Slots that
        // exist are copied, and any key past the end of crystalDrops is set to 0. A 148-entry
        // array, for example, fills CrystalDrop11 to CrystalDrop1148 and zeroes every key for i =
        // 2 and 3.
        int dropIndex = 0;
        for (int i = 1; i <= 3; i++)
        {
            for (int j = 1; j <= MAX_LEVEL; j++)
            {
                if (data.crystalDrops.Length > dropIndex)
                {
                    PlayerPrefs.SetInt("CrystalDrop" + i + j, data.crystalDrops[dropIndex]);
                }
                else
                {
                    PlayerPrefs.SetInt("CrystalDrop" + i + j, 0);
                }
                dropIndex++;
            }
        }
        // The length of claimItemDailyQuest drives all three arrays, so the progress and id arrays
        // must be at least that long.
        for (int i = 1; i <= data.claimItemDailyQuest.Length; i++)
        {
            PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_ITEM_QUEST + i, data.claimItemDailyQuest[i - 1]);
            PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_PROGRESS + i, data.progressItemDailyQuest[i - 1]);
            PlayerPrefs.SetInt(GAMESTATE.PREF_ITEM_QUEST_ID + i, data.idItemDailyQuest[i - 1]);
        }
        PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 1, data.claimDailyQuest1);
        PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 3, data.claimDailyQuest3);
        PlayerPrefs.SetInt(GAMESTATE.PREF_CLAIM_DAILY_QUEST + 5, data.claimDailyQuest5);
        PlayerPrefs.SetInt("timeJoinTournament", data.timeJoinTournament);
        PlayerPrefs.SetInt("timeJoinEvent", data.timeJoinEvent);
        PlayerPrefs.SetInt("timeWinPVPConsecutive", data.timeWinPVPConsecutive);
        PlayerPrefs.SetInt("ownSkinSpaceship", data.ownSkinSpaceship);
        PlayerPrefs.SetInt("ownDrone", data.ownDrone);
        PlayerPrefs.SetInt("collectQuestItem", data.collectQuestItem);
        PlayerPrefs.SetInt("playWorldBoss", data.playWorldBoss);
        PlayerPrefs.SetInt("getFBFriend", data.getFBFriend);
        PlayerPrefs.SetInt("getPVPRankLevel", data.getPVPRankLevel);
        // Always writes TOTAL_ACHIEVEMENT keys, and a shorter listAchievementClaimed zeroes the
        // missing ones. A 100-entry list, for example, writes 0 to AchieveClaimed100 through
        // AchieveClaimed167.
        for (int i = 0; i < TOTAL_ACHIEVEMENT; i++)
        {
            if (i < data.listAchievementClaimed.Length)
            {
                PlayerPrefs.SetInt("AchieveClaimed" + i, data.listAchievementClaimed[i]);
            }
            else
            {
                PlayerPrefs.SetInt("AchieveClaimed" + i, 0);
            }
        }
        PlayerPrefs.SetInt("FirstSwipShip", data.firstSwipShip);
        // Unlike the achievement loop, indices beyond claimChestBoss.Length are skipped, so their
        // stored values stay as they were instead of being reset to 0. Index 29 again maps to the
        // 1000 suffix.
        for (int i = 0; i < TOTAL_BOSS; i++)
        {
            if (i < data.claimChestBoss.Length)
            {
                PlayerPrefs.SetInt(GAMESTATE.CLAIM_CHEST_BOSS + (i == 29 ? "1000" : (i + "")), data.claimChestBoss[i]);
            }
        }
        PlayerPrefs.SetString(GAMESTATE.EPIC_CHEST, data.epicChest);
        PlayerPrefs.SetString(GAMESTATE.NORMAL_CHEST, data.normalChest);
        PlayerPrefs.SetString(GAMESTATE.PIECE, data.piece);
        // wingSuper must hold at least MAX_WING entries, or this loop throws
        // IndexOutOfRangeException.
        for (int i = 1; i <= MAX_WING; i++)
        {
            PlayerPrefs.SetString("SuperWing" + i, data.wingSuper[i - 1]);
        }
        PlayerPrefs.SetString("SuperWingUsing", data.wingSuperUsing);
        PlayerPrefs.SetString("TicketMiniship", data.ticketMiniship);
        PlayerPrefs.SetInt("BestTimeEndless", data.bestTimeEndless);
        PlayerPrefs.SetInt(GAMESTATE.STATE_GUN10_ENDLESS, data.gun10StateEndless);

        PlayerPrefs.SetInt("Golden_Subscription", data.goldSubscription);
        PlayerPrefs.SetInt("TotalDayInGoldSubscription", data.totalDayInGoldSubscription);
        // The key is the enum member's name, matching the read, so both sides depend on
        // SubscriptionState names staying fixed.
        PlayerPrefs.SetString(SubscriptionState.GoldenSubscription.ToString(), data.timeGetGoldSubscription);

        PlayerPrefs.SetInt("Crystal_Subcription", data.crystalSubscription);
        PlayerPrefs.SetInt("TotalDayInCrystalSubscription", data.totalDayInCrystalSubscription);
        PlayerPrefs.SetString(SubscriptionState.CrystalSubcription.ToString(), data.timeGetCrystalSubscription);
        PlayerPrefs.SetInt("Legendary_Subscription", data.legendarySubscription);
        PlayerPrefs.SetInt("TotalDayInLegendarySubscription", data.totalDayInCrystalSubscription);
        PlayerPrefs.SetString(SubscriptionState.LegendarySubscription.ToString(), data.timeGetLegendarySubscription);
        // Both arrays must hold at least MAX_LEVEL_SPECIAL entries, with slot i written to key
        // number i plus 1.
        for (int i = 0; i < MAX_LEVEL_SPECIAL; i++)
        {
            PlayerPrefs.SetInt("PassLevelSpecial" + (i + 1).ToString(), data.passLevelSpecial[i]);
            PlayerPrefs.SetInt("PassSkinSpecial" + (i + 1).ToString(), data.passLevelSpecialSkin[i]);
        }
        PlayerPrefs.SetInt("SecWeekyQuest", data.secWeekyQuest);
        PlayerPrefs.SetInt("CheckClaimEndLess", data.CheckClaimEndLess);
        PlayerPrefs.SetString("FriendListB", data.FriendListB);
        PlayerPrefs.SetString(GAMESTATE.TICKET, data.ticket);

        for (int i = 1; i <= data.ownedMiniships.Length; i++)
        {

            PlayerPrefs.SetInt("MiniShip" + (i).ToString(), data.ownedMiniships[i - 1]);
        }
        for (int i = 1; i <= data.powerMiniships.Length; i++)
        {

            PlayerPrefs.SetInt("PowerMiniShip" + (i).ToString(), data.powerMiniships[i - 1]);
        }
        PlayerPrefs.SetInt("CardDroneTime", data.cardDroneTime);
        PlayerPrefs.SetInt("CardQuestDrop", data.cardQuestDrop);

        PlayerPrefs.SetInt("CountClickRewardedVideo", data.countClickRewardedVideo);
        PlayerPrefs.SetInt("CountOpenRewardedVideo", data.countOpenRewardedVideo);
        PlayerPrefs.SetInt("CountViewRewardedVideo", data.countViewRewardedVideo);
        for (int i = 1; i <= data.rewardPVPRank.Length; i++)
        {
            PlayerPrefs.SetInt("RewardPVPRank" + i, data.rewardPVPRank[i - 1]);
        }
        PlayerPrefs.SetString(GAMESTATE.GOLD, data.goldDC);
        PlayerPrefs.SetString(GAMESTATE.CRYSTAl, data.CrystalDC);
        PlayerPrefs.SetString(GAMESTATE.LEVEL, data.LevelDC);
        // A SyncData without a PassCampaignDC array gets a fresh MAX_LEVEL array of null entries,
        // so the loop still runs once per PASS_CAMPAIGN key. The new array is assigned to data
        // itself, so the caller's object changes too.
        if (data.PassCampaignDC == null)
        {
            data.PassCampaignDC = new string[MAX_LEVEL];
        }
        for (int i = 1; i <= data.PassCampaignDC.Length; i++)
        {
            PlayerPrefs.SetString(GAMESTATE.PASS_CAMPAIGN + i, data.PassCampaignDC[i - 1]);
        }

        PlayerPrefs.SetString(GAMESTATE.VIP_POINT, data.vipPointDC);
        PlayerPrefs.SetString(GAMESTATE.VIP, data.vipDC);
        for (int i = 1; i <= data.miniShipDC.Length; i++)
        {
            PlayerPrefs.SetString(GAMESTATE.MINI_SHIP + i, data.miniShipDC[i - 1]);
        }
        for (int i = 1; i <= data.powerMiniShipDC.Length; i++)
        {
            PlayerPrefs.SetString(GAMESTATE.POWER_MINI_SHIP + i, data.powerMiniShipDC[i - 1]);
        }
        // Ship DC keys come from GetSpaceShipPrefsNew, matching the read side and CovertData.
        for (int i = 1; i <= data.spaceShipDC.Length; i++)
        {
            PlayerPrefs.SetString(UpgradeWP.GetSpaceShipPrefsNew(i), data.spaceShipDC[i - 1]);
        }
        for (int i = 1; i <= data.spaceShipDC.Length; i++)
        {
            PlayerPrefs.SetString(UpgradeWP.GetSpaceShipPrefsNew(i), data.spaceShipDC[i - 1]);
        }
        for (int i = 1; i <= data.limitPowerDC.Length; i++)
        {
            PlayerPrefs.SetString(GAMESTATE.LIMIT_POWER + i, data.limitPowerDC[i - 1]);
        }
        for (int i = 1; i <= data.powerUpDC.Length; i++)
        {
            PlayerPrefs.SetString(GAMESTATE.POWER_UP_SHIP + i, data.powerUpDC[i - 1]);
        }
        // Mirrors the skinDC read with the same index formula, so skinDC needs at least 30
        // entries.
        int skinIndex = 0;
        for (int i = 1; i <= 10; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                PlayerPrefs.SetString(GAMESTATE.SKIN + i + j, data.skinDC[skinIndex]);
                skinIndex++;
            }
        }
        PlayerPrefs.SetString(GAMESTATE.CARD_SUPER_TIME, data.cardSuperTimeDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_DAMAGE, data.cardDamageDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_POWER, data.cardPowerDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_SLOW_BULLET, data.cardSlowBulletDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_SLOW_ENEMY, data.cardSlowEnemyDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_SHEILD_TIME, data.cardSheildTimeDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_BOMB_DAME, data.cardBombDameDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_DRONE_TIME, data.cardDroneTimeDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_QUEST_DROP, data.cardQuesrDropDC);
        PlayerPrefs.SetString(GAMESTATE.CARD_LUCKY_SHIP, data.cardLuckyShipDC);
        PlayerPrefs.SetString(GAMESTATE.PVP_POINT, data.pvpPointDC);
        PlayerPrefs.SetString(GAMESTATE.LEVEL_BOSS, data.levelBossDC);
        // The two marker strings go back under their plain names, the same keys the read uses.
        PlayerPrefs.SetString("FirsTimeSyncData", data.firsTimeSyncData);
        PlayerPrefs.SetString("FirsTimeConvertData", data.firsTimeConvertData);
        // Runs the conversion only when the DecodeData flag under FirsTimeSyncData is still 0 and
        // the incoming snapshot has no LevelDC text. It sits after every plain SetInt because
        // CovertData reads the plain keys back from PlayerPrefs. It therefore copies the values
        // just restored from data, not the ones present before this call.
        if (DecodeData.Get("FirsTimeSyncData", 0) == 0 && string.IsNullOrEmpty(data.LevelDC))
        {
            CovertData();
        }
        // Sets the flag whether or not the conversion ran, so later calls skip CovertData even if
        // LevelDC is still empty.
        DecodeData.Set("FirsTimeSyncData", 1);
    }
    /// <summary>
    /// Copies plain PlayerPrefs values into GAMESTATE keys through DecodeData.Set, one key per
    /// plain value. It uses the same defaults as the reader, so CardTimeSuper falls back to 1. It
    /// reads only PlayerPrefs and writes only through DecodeData, so a second call repeats the copy
    /// from the current plain values.
    /// </summary>
    public static void CovertData()
    {
        DecodeData.Set(GAMESTATE.GOLD, PlayerPrefs.GetInt("Gold", 0));
        DecodeData.Set(GAMESTATE.CRYSTAl, PlayerPrefs.GetInt("TotalCrystal", 0));
        DecodeData.Set(GAMESTATE.LEVEL, PlayerPrefs.GetInt("Level", 0));

        // Campaign pass flags are copied for keys 1 to MAX_LEVEL, pairing PassCampaign i with
        // GAMESTATE.PASS_CAMPAIGN plus i.
        for (int i = 1; i <= MAX_LEVEL; i++)
        {
            DecodeData.Set(GAMESTATE.PASS_CAMPAIGN + i, PlayerPrefs.GetInt("PassCampaign" + i, 0));
        }
        DecodeData.Set(GAMESTATE.VIP_POINT, PlayerPrefs.GetInt("PointVip", 0));
        // Vip has no explicit default, so a missing key copies Unity's 0.
        DecodeData.Set(GAMESTATE.VIP, PlayerPrefs.GetInt("Vip"));

        // Miniship ownership and power are copied for keys 1 to MAX_DRONE. The plain MiniShip and
        // PowerMiniShip keys pair with MINI_SHIP and POWER_MINI_SHIP plus the same number.
        for (int i = 1; i <= MAX_DRONE; i++)
        {
            DecodeData.Set(GAMESTATE.MINI_SHIP + i, PlayerPrefs.GetInt("MiniShip" + (i).ToString(), 0));
        }
        for (int i = 1; i <= MAX_DRONE; i++)
        {
            DecodeData.Set(GAMESTATE.POWER_MINI_SHIP + i, PlayerPrefs.GetInt("PowerMiniShip" + (i).ToString(), 0));
        }

        DecodeData.Set(GAMESTATE.CARD_SUPER_TIME, PlayerPrefs.GetInt("CardTimeSuper", 1));
        DecodeData.Set(GAMESTATE.CARD_DAMAGE, PlayerPrefs.GetInt("CardDamage", 0));
        DecodeData.Set(GAMESTATE.CARD_POWER, PlayerPrefs.GetInt("CardPower", 0));
        DecodeData.Set(GAMESTATE.CARD_SLOW_BULLET, PlayerPrefs.GetInt("CardSnowBullet", 0));
        DecodeData.Set(GAMESTATE.CARD_SLOW_ENEMY, PlayerPrefs.GetInt("CardSnowEnemy", 0));
        DecodeData.Set(GAMESTATE.CARD_SHEILD_TIME, PlayerPrefs.GetInt("CardSheildTime", 0));
        DecodeData.Set(GAMESTATE.CARD_BOMB_DAME, PlayerPrefs.GetInt("CardBombDamage", 0));
        DecodeData.Set(GAMESTATE.CARD_DRONE_TIME, PlayerPrefs.GetInt("CardDroneTime", 0));
        DecodeData.Set(GAMESTATE.CARD_QUEST_DROP, PlayerPrefs.GetInt("CardQuestDrop", 0));
        DecodeData.Set(GAMESTATE.CARD_LUCKY_SHIP, PlayerPrefs.GetInt("CardLuckyShip", 0));

        // Uses the same 30 concatenated keys as skills, Skin11 to Skin103, each copied to
        // GAMESTATE.SKIN with the same i and j suffix.
        for (int i = 1; i <= 10; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                DecodeData.Set(GAMESTATE.SKIN + i + j, PlayerPrefs.GetInt("Skin" + i + j, 0));
            }
        }

        for (int i = 1; i <= 10; i++)
        {
            // Reads the old ship key from GetSpaceShipPrefs and writes the new one from
            // GetSpaceShipPrefsNew for ships 1 to 10. This pairing links the ownedShips keys to
            // the spaceShipDC keys.
            DecodeData.Set(UpgradeWP.GetSpaceShipPrefsNew(i), PlayerPrefs.GetInt(UpgradeWP.GetSpaceShipPrefs(i), 0));
        }
        for (int i = 1; i <= 10; i++)
        {
            DecodeData.Set(GAMESTATE.LIMIT_POWER + i, PlayerPrefs.GetInt("LimitPower" + i, 0));
        }
        for (int i = 1; i <= 10; i++)
        {
            DecodeData.Set(GAMESTATE.POWER_UP_SHIP + i, PlayerPrefs.GetInt("PowerUpShip" + i, 0));
        }
        // PVP points come from the RankPoint key and the boss level from LevelBossSee, not from
        // keys named after them.
        DecodeData.Set(GAMESTATE.PVP_POINT, PlayerPrefs.GetInt("RankPoint"));
        DecodeData.Set(GAMESTATE.LEVEL_BOSS, PlayerPrefs.GetInt("LevelBossSee", 0));


    }
}
