/*
 * Carries only the player whose clan is to be deleted; the answer holds a status.
 */
namespace Clan
{
    public class DeleteClanRequest
    {
        public string userId;
    }

    public class DeleteClanResponse
    {
        public int status;
    }
}
