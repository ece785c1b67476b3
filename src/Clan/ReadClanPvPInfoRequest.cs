namespace Clan
{
    /// <summary>
    /// userId is the player's GAMESTATE.user_id.
    /// </summary>
    public class ReadClanPvPInfoRequest
    {
        public string userId;
    }

    // remain: the player's turns left in their clan's clan PvP match.
    public class ReadClanPvPInfoResponse
    {
        public int status;
        public int remain;
    }
}
