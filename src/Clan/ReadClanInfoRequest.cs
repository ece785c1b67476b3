/*
 * Clan info looked up by a userId: the reply holds a member record, a clan with its leader's id
 * and name, a clan rank, an expand cost and a clan PvP match.
 */
namespace Clan
{
    public class ReadClanInfoRequest
    {
        public string userId;
    }

    public class ReadClanInfoResponse
    {
        public int status;
        public MemberInfo member;
        public ClanInfo clan;
        public string leaderUserId;
        public string leaderName;
        public int clanRank;
        public int expandCost;
        public ClanPvPMatch clanPvPMatch;
    }
}
