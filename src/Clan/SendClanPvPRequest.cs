/*
 * Sends opClanId together with the player's userId; the reply holds only a status.
 */
namespace Clan
{
    public class SendClanPvPRequest
    {
        public string userId;
        public int opClanId;
    }

    public class SendClanPvPResponse
    {
        public int status;
    }
}
