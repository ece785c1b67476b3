namespace Clan
{
    public class AskClanAidRequest
    {
        public string userId;
        /// <summary>
        /// Gold or Crystal; the aid stored comes back in the response.
        /// </summary>
        public ClanAidType type;
    }

    // delay: seconds until the member may ask again.
    public class AskClanAidResponse
    {
        public int status;
        public ClanAid aid;
        public long delay;
    }
}
