namespace Clan
{
    // The status the game server answers a clan request with.
    public enum ClanStt
    {
        /// <summary>
        /// The server's numbers; ConverClanSttToString gives any value it has no case for as "Error
        /// " and the number.
        /// </summary>
        Success = 0,
        Error = 1,
        AlreadyInClan = 100,
        NotInClan = 101,
        ClanNotFound = 102,
        ClanNameExisted = 103,
        NotLeader = 104,
        MemberNotFound = 105,
        LeaderCannotLeave = 106,
        ClanFull = 107,
        NotEnoughClanGold = 108,
        AidNotReady = 109,
        MaxClanSize = 110,
        RequestNotFound = 111
    }
}
