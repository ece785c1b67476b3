/*
 * Request and reply for a clan's ClanPvPHistory records of a match, windowed by skip and limit,
 * with a status.
 */
using System.Collections.Generic;

namespace Clan
{
    public class ReadClanPvPHistoryRequest
    {
        public string matchId;
        public int clanId;
        public int skip;
        public int limit;
    }

    public class ReadClanPvPHistoryResponse
    {
        public int status;
        public List<ClanPvPHistory> records;
    }
}
