/*
 * Carries the player, the points and where they came from (supply); the answer holds a status.
 */
namespace Clan
{
    public class ContributeClanPointRequest
    {
        public string userId;
        public int point;
        public ClanPointSupply supply;
    }

    public class ContributeClanPointResponse
    {
        public int status;
    }
}
