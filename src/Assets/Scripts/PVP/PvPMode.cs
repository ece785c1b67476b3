// Which PvP the player is in: the usual matches, or the Arena (a run of wins while hearts last).
public enum PvPMode
{
	Normal,
	PVPArena
}

// The kind of PvP match; the game server gets its number.
public enum PVPType
{
	/// <summary>
	/// New members go at the end: the server takes the numbers, and room names take the names.
	/// </summary>
	PvP1vs1,
	PvP1vs1Super,
	PvP1vs1Chat,
	PvP1vs1Clan,
	PvP1vs3,
	PvP1vs3Super,
	PvP2vs2,
	PvP2vs2Super,
	PVPArena,
	PVP1vs1Random,
	PVP1vs3Random
}

// How the players of a match play: each for itself.
public enum PVPMode
{
	PVPSingle
}
