/*
 * Sends userId with skip and limit to choose which received challenges to return; the answer lists
 * them as ClanPvPReq records.
 */
using System.Collections.Generic;

namespace Clan
{
    public class FetchReceivedClanPvPRequest
    {
        public string userId;
        public int skip;
        public int limit;
    }

    public class FetchReceivedClanPvPResponse
    {
        public int status;
        public List<ClanPvPReq> records;
    }
}
