/*
 * Carries the player and the sent challenge reqId to withdraw; the answer holds a status.
 */
namespace Clan
{
    public class CancelSentClanPvPRequest
    {
        public string userId;
        public string reqId;
    }

    public class CancelSentClanPvPResponse
    {
        public int status;
    }
}
