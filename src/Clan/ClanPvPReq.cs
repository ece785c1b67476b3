namespace Clan
{
    // A clan's challenge to another clan to a clan PvP match, waiting for the other clan's leader.
    public class ClanPvPReq
    {
        public string reqId = string.Empty;
        /// <summary>
        /// clanId and clanName are the challenging clan; opClanId and opClanName the challenged
        /// one.
        /// </summary>
        public int clanId;
        public string clanName = string.Empty;
        public int opClanId;
        public string opClanName = string.Empty;
    }

    // One game of a clan PvP match: the player of the clan, the opponent of the other clan, and who won.
    public class ClanPvPHistory
    {
        public string matchId = string.Empty;
        public int clanId;
        public string userId = string.Empty;
        public string name = string.Empty;
        public int opClanId;
        public string opUserId = string.Empty;
        public string opName = string.Empty;
        /// <summary>
        /// Seen from userId's side.
        /// </summary>
        public bool isWin;
    }
}
