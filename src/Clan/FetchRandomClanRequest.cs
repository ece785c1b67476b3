/*
 * Sends the player with gold, level and size values, and gets back a status and a list of
 * ClanInfo.
 */
using System.Collections.Generic;

namespace Clan
{
    public class FetchRandomClanRequest
    {
        public string userId;
        public int gold;
        public int level;
        public int size;
    }

    public class FetchRandomClanResponse
    {
        public int status;
        public List<ClanInfo> clans;
    }
}
