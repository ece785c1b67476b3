using System.Collections.Generic;
using System.Linq;

public static class GAMESTATE
{
	// Keys of the values kept encoded through DecodeData.
	public const string LEVEL = "LevelDC";
	public const string GOLD = "GoldDC";
	public const string CRYSTAl = "CrystalDC";
	public const string VIP = "VipDC";
	public const string VIP_POINT = "VipPointDC";
	public const string PASS_CAMPAIGN = "PassCampaignDC";
	public const string MINI_SHIP = "MiniShipDC";
	public const string POWER_MINI_SHIP = "PowerMiniShipDC";
	public const string LIMIT_POWER = "LimitPowerDC";
	public const string POWER_UP_SHIP = "PowerUpShipDC";
	public const string SKIN = "SkinDC";
	public const string CARD_SUPER_TIME = "CardSuperTimeDC";
	public const string CARD_DAMAGE = "CardDamageDC";
	public const string CARD_POWER = "CardPowerDC";
	public const string CARD_SLOW_BULLET = "CardSlowBulletDC";
	public const string CARD_SLOW_ENEMY = "CardSlowEnemyDC";
	public const string CARD_SHEILD_TIME = "CardSheildTimeDC";
	public const string CARD_BOMB_DAME = "CardBombDameDC";
	public const string CARD_DRONE_TIME = "CardDroneTimeDC";
	public const string CARD_QUEST_DROP = "CardQuestDropDC";
	public const string CARD_LUCKY_SHIP = "CardLuckyShipDC";
	public const string PVP_POINT = "PvPPointDC";
	public const string LEVEL_BOSS = "LevelBossDC";

	// PlayerPrefs keys.
	public const string PREF_CLAIM_ITEM_QUEST = "ClaimItemQuest";
	public const string PREF_ITEM_QUEST_PROGRESS = "ItemQuestProgress";
	public const string PREF_ITEM_QUEST_ID = "ItemQuestId";
	public const string PREF_CLAIM_DAILY_QUEST = "ClaimDailyQuest";
	public const string CLAIM_CHEST_BOSS = "ClaimChestBoss";
	public const string EPIC_CHEST = "EpicChest";
	public const string NORMAL_CHEST = "NormalChest";
	public const string PIECE = "Piece";
	public const string TICKET = "Ticket";
	public const string STATE_GUN10_ENDLESS = "StateGun10Endless";

	public const string FIRST_PLAY_PVP = "FirstPlayPvP";
	public const string FIRST_PLAY_CLAN = "FirstPlayClan";
	public const string FIRST_PLAY_BOSSWORLD = "FirstPlayBossWorld";
	public const string FIRST_PLAY_EVENT = "FirstPlayEvent";
	public const string FIRST_PLAY_TOURNAMENT = "FirstPlayTournament";

	// Sound names, as the clips are named under Resources/Sounds.
	public const string SOUND_CLICK = "Click";
	public const string SOUND_CLICK_GETCOINDAILY = "ClickGetcoindaily";
	public const string SOUND_COIN = "Coin";
	public const string SOUND_DAILYTASK_SUCCESS = "DailytaskSuccess";
	public const string SOUND_SHIPSWITCH = "Shipswitch";
	public const string SOUND_SPIN = "Spin";
	public const string SOUND_ENEMY_DIE = "EnemyDie";
	public const string SOUND_TELEPORT = "Teleport";
	public const string SOUND_EXPLOSE1 = "Explose1";
	public const string SOUND_BOMB = "Bomb";
	public const string MUSIC_MENU1 = "Menu1";
	public const string MUSIC_MENU2 = "Menu2";
	public const string MUSIC_GAMEPLAY1 = "Gameplay1";
	public const string MUSIC_GAMEPLAY2 = "Gameplay2";
	public const string MUSIC_GAMEPLAY3 = "Gameplay3";
	public const string MUSIC_GAMEPLAY4 = "Gameplay4";
	public const string MUSIC_BOSS_WORLD = "BossWorld";
	public const string MUSIC_VICTORY2 = "Victory2";
	public const string MUSIC_DEFEAT = "Defeat";

	// The player as the game server knows them.
	public static string user_id = string.Empty;

	public static string name = string.Empty;

	// The event running now, whose coins are kept under "coin" + nameEvent.
	public static string nameEvent = string.Empty;

	public static User Us = new User();

	// What the game server and remote config told this run.
	public static bool isCheckUpdate;

	public static bool isPushNotification;

	public static bool isClan = true;

	public static bool isBestSale;

	public static BestSaleData dataBestSale = new BestSaleData();

	// Whether an event is on (TimeEvent), and the player's award once it has ended (their place; 0: none).
	public static bool GetEvent;

	public static int CheckClamGive;

	// The endless leaderboard's top, as the game server last gave it.
	public static List<UserEndless> ENDLESS = new List<UserEndless>();

	// Whether a gun rent pack or a live-operations offer is on sale (1), as the game's remote config tells; none until then.
	public static int _has_rentpack;

	public static int hasLiveOps;

	public static bool isBossWorld;

	public static bool isBossWorldGoing;

	public static BossWorldData bossWorld = new BossWorldData();

	// The clan boss being fought: its health at the start and now, in parts.
	public static ClanBossData clanBoss = new ClanBossData();

	// The player's clan as the clan server last told it (ReadClanInfor): empty when in none.
	public static Clan.ClanInfo clanInfo = new Clan.ClanInfo();

	public static Clan.MemberInfo memberInfo = new Clan.MemberInfo();

	public static string idLeader = string.Empty;

	public static string nameLeader = string.Empty;

	public static int rankClan;

	// The clan gold the next growth of the clan costs.
	public static int expandCost;

	public static Clan.ClanPvPMatch clanPvPMatch = new Clan.ClanPvPMatch();

	// The player's turns left in their clan's clan PvP match (ReadClanPvPInfor); the bet of a clan PvP room follows it.
	public static int turnPlayClanPvP;

	// The campaign level last lost; 0 once a level is won.
	public static int lastLoseLevel;

	public static List<string> firstTimeInitChat = new List<string>();

	// How many times each ship (0 to 9) has dropped as a bonus in the level being played.
	public static int[] turnDropSpaceShip = new int[10];

	// Whether the game stands still under the dialog shown after a paid revive (DialogPauseAds).
	public static bool isPauseAds;

	// The help page of each campaign level (index level - 1), where the game's config gives one; empty: no help.
	public static string[] Url = Enumerable.Repeat(string.Empty, SyncDataUtil.MAX_LEVEL).ToArray();

	// The message the game server left for the player, shown by the home gift strip when IsMessage is 1.
	public static int IsMessage;

	public static GameMessage Mes = new GameMessage();
}

public class GameMessage
{
	public string Content = string.Empty;
}

public class BestSaleData
{
	public int type;
}

public class BossWorldData
{
	public string id = string.Empty;

	public int bossType;

	public long startHp;

	public long currHp;
}

public class ClanBossData
{
	public long[] startHp = new long[0];

	public long[] currHp = new long[0];
}
