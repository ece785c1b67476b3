// One tournament's state: how many players joined, the prize pool, and its players by rank.
public class TournamentDetail
{
    public int rewards;
    public int players;
    public PlayerInfo[] playerInfos;
}
