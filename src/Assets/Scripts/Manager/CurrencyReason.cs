// Why gold, crystals, chests or tickets come or go.
public enum CollectGold
{
	/// <summary>
	/// Members are numbered from 0 in this order, so IAP is 0 and DailyGift is 15. Inserting a
	/// member anywhere but the end changes every later number.
	/// </summary>
	IAP, Spin, WatchVideoBonus, WatchVideoX2, DailyQuest, Campaign, BossReward, DroneMission, Endless, Event, LuckyBonus, PvP, PvPClan, SpecialMode, Tournament, DailyGift
}

public enum SpendGold
{
	Spin, Card, ItemInGame, Relife, CreateClan, PvP, PvPClan, Tournament
}

public enum CollectChest
{
	/// <summary>
	/// The chest logging methods send these member names, so renaming one changes the reason that
	/// is reported.
	/// </summary>
	IAP, DailyQuest, Boss
}

public enum CollectTicket
{
	Inapp, BestSale
}

public enum CollectCrystal
{
	IAP, Spin, VideoReward, DailyQuest, DroneMission, Event, BossDrop, BossReward, LuckyBonus, PvP, PvPClan, Tournament, DailyGift
}

public enum SpendCrystal
{
	Card, Relife, CreateClan, PvP, PvPClan, Tournament
}
