/*
 * The kick request holds the asking userId and the kickUserId; the reply holds only a status.
 */
namespace Clan
{
    public class KickMemberRequest
    {
        public string userId;
        public string kickUserId;
    }

    public class KickMemberResponse
    {
        public int status;
    }
}
