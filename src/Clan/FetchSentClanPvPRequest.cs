/*
 * Sends userId with skip and limit to choose which sent challenges to return; the answer lists
 * them as ClanPvPReq records.
 */
using System.Collections.Generic;

namespace Clan
{
    public class FetchSentClanPvPRequest
    {
        public string userId;
        public int skip;
        public int limit;
    }

    public class FetchSentClanPvPResponse
    {
        public int status;
        public List<ClanPvPReq> records;
    }
}
