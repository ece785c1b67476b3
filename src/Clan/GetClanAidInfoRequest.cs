namespace Clan
{
    public class GetClanAidInfoRequest
    {
        /// <summary>
        /// Only the user is sent; the clan is theirs.
        /// </summary>
        public string userId;
    }

    // Seconds until the member may ask for aid again, and until they may answer a clan mate's request again.
    public class GetClanAidInfoResponse
    {
        public int status;
        public long delayAsk;
        public long delayAccept;
    }
}
