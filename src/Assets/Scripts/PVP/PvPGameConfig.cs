// A PvP match's settings: how many players, the bet and its currency, the room code of a private room (empty for a
// quick match), the kind of match, the room filters that decide whom a quick match meets (players with the same
// filters meet) and the seconds counted down before the game scene loads. One config is shared by whoever holds
// it, so that a change (new room filters for another match) is the handler's too.
public class PvPGameConfig
{
	public int maxPlayer;
	public int bet;
	public BetType betType;
	/// <summary>
	/// Also makes the code room's name after "Code_"; quick play ignores it.
	/// </summary>
	public string password;
	public PVPType pvpType;
	/// <summary>
	/// Joined with '-' into the quick-room name, so order counts: {1,2} and {2,1} meet in different
	/// rooms.
	/// </summary>
	public int[] roomFilters = new int[0];
	/// <summary>
	/// 0 or less falls back to START_GAME_DELAY_SECONDS.
	/// </summary>
	public int startDelaySeconds;

	public static PvPGameConfig CreateGameConfig(int maxPlayer, int bet, BetType betType, string password, PVPType pvpType, int startDelaySeconds)
	{
		PvPGameConfig config = new PvPGameConfig();
		config.maxPlayer = maxPlayer;
		config.bet = bet;
		config.betType = betType;
		config.password = password;
		config.pvpType = pvpType;
		config.startDelaySeconds = startDelaySeconds;
		return config;
	}
}
