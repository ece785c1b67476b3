/*
 * Carries the player, a name and a ClanInfo with the changes; the answer holds a status.
 */
namespace Clan
{
    public class EditClanRequest
    {
        public string userId;
        public string name;
        public ClanInfo clan;
    }

    public class EditClanResponse
    {
        public int status;
    }
}
