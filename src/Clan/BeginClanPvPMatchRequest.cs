/*
 * Carries the player and the clan PvP match to begin; the answer holds a status.
 */
namespace Clan
{
    public class BeginClanPvPMatchRequest
    {
        public string userId;
        public string matchId;
    }

    public class BeginClanPvPMatchResponse
    {
        public int status;
    }
}
