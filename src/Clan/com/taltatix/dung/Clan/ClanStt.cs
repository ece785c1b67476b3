namespace Clan
{
    // The status the game server answers a clan request with.
    public enum ClanStt
    {
        Success = 0,
        NotInClan = 101
    }
}
