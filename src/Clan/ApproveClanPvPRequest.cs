/*
 * Carries the player's accept or refuse (accept) for the challenge reqId; the answer holds a
 * status.
 */
namespace Clan
{
    public class ApproveClanPvPRequest
    {
        public string userId;
        public string reqId;
        public bool accept;
    }

    public class ApproveClanPvPResponse
    {
        public int status;
    }
}
