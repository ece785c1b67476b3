// The currency a PvP match's bet is in.
public enum BetType
{
	/// <summary>
	/// Its names go into quick-play room names, so renaming a member changes which room players
	/// meet in.
	/// </summary>
	Gold,
	Crystal
}
