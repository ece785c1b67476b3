/*
 * Carries only the player whose clan is to grow; the answer holds a status.
 */
namespace Clan
{
    public class ExpandClanSizeRequest
    {
        public string userId;
    }

    public class ExpandClanSizeResponse
    {
        public int status;
    }
}
