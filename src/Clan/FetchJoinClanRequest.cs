/*
 * Sends userId with skip and limit to choose which join requests to return; the answer lists them
 * as JoinClanReq records.
 */
using System.Collections.Generic;

namespace Clan
{
    public class FetchJoinClanRequest
    {
        public string userId;
        public int skip;
        public int limit;
    }

    public class FetchJoinClanResponse
    {
        public int status;
        public List<JoinClanReq> records;
    }
}
