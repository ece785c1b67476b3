/*
 * Full info on the clan given by clanId, sent with a userId: the reply holds the clan, its
 * members, its leader's user id and a status.
 */
using System.Collections.Generic;

namespace Clan
{
    public class ReadFullClanInfoRequest
    {
        public string userId;
        public int clanId;
    }

    public class ReadFullClanInfoResponse
    {
        public int status;
        public ClanInfo clan;
        public List<MemberInfo> members;
        public string leaderUserId;
    }
}
