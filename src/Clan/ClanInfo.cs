namespace Clan
{
    // A clan as the game server keeps it: who may join (joinFee gold, level), its gold and points, members and size.
    public class ClanInfo
    {
        public int clanId;
        public string name = string.Empty;
        /// <summary>
        /// avatarVip 1 adds 10 crystals to the cost of creating the clan (see CreatClan).
        /// </summary>
        public int avatar;
        public int avatarVip;
        public int joinFee;
        public int level;
        public int gold;
        public int point;
        public int member;
        public int size;
    }

    // The player's place in their clan: the clan gold they may spend and the points they brought.
    public class MemberInfo
    {
        public string userId = string.Empty;
        public string name = string.Empty;
        public int gold;
        public int point;
    }

    // A player's request to join a clan, waiting for its leader.
    public class JoinClanReq
    {
        public string reqId = string.Empty;
        public string userId = string.Empty;
        public string name = string.Empty;
        public int clanId;
        public string clanName = string.Empty;
    }

    // The clan PvP match the clan is playing.
    public class ClanPvPMatch
    {
        /// <summary>
        /// The id BeginClanPvPMatchRequest sends.
        /// </summary>
        public string matchId = string.Empty;
    }
}
