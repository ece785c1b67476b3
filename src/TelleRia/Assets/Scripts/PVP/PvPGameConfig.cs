// A PvP match's settings: how many players, the bet and its currency, the room code of a private room (empty for a
// quick match) and the kind of match.
public struct PvPGameConfig
{
	public int maxPlayer;
	public int bet;
	public BetType betType;
	public string password;
	public PVPType pvpType;
}
