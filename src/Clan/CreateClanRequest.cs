/*
 * Carries the player, the new clan's name and a ClanInfo; the answer holds a status.
 */
namespace Clan
{
    public class CreateClanRequest
    {
        public string userId;
        public string name;
        public ClanInfo clan;
    }

    public class CreateClanResponse
    {
        public int status;
    }
}
