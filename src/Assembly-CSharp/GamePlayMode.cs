// The kind of level being played.
public enum GamePlayMode
{
	Campaign,
	BossCampaign,
	BossWorld,
	ClanBoss,
	Endless,
	Event,
	PVP,
	Tournament
}
