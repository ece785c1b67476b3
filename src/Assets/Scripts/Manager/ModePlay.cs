// The game modes and difficulties the analytics events name.
public enum ModePlay
{
	Camgpaign, BossMode, EndLess, Event, PvP2, PvP4, PvPTeam, SpecialMode, Tourmament
}

public enum TypePvP
{
	PVP2, PVP4
}

public enum TypeBossMode
{
	Easy, Medium, Hard
}

public enum LevelCaimpaign
{
	Normal, Hard, Hell
}
