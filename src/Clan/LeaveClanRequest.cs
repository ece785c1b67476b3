/*
 * The leave-clan request sends the player's userId; the reply holds only a status.
 */
namespace Clan
{
    public class LeaveClanRequest
    {
        public string userId;
    }

    public class LeaveClanResponse
    {
        public int status;
    }
}
