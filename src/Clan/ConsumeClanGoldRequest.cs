/*
 * Carries the player and the price to take from clan gold; the answer holds a status.
 */
namespace Clan
{
    public class ConsumeClanGoldRequest
    {
        public string userId;
        public int price;
    }

    public class ConsumeClanGoldResponse
    {
        public int status;
    }
}
