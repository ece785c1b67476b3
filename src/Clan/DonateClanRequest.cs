/*
 * Carries the player and the gold given; the answer holds a status and a ClanInfo.
 */
namespace Clan
{
    public class DonateClanRequest
    {
        public string userId;
        public int gold;
    }

    public class DonateClanResponse
    {
        public int status;
        public ClanInfo clan;
    }
}
