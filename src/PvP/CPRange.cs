// The PvP leagues, by combat power: the five leagues and the super league.
public enum CPRange
{
	Range_1 = 1,
	Range_2,
	Range_3,
	Range_4,
	Range_5,
	Range_6
}

public enum LeagueType
{
	League_1 = 1,
	League_2,
	League_3,
	League_4,
	League_5,
	SuperLeague
}
