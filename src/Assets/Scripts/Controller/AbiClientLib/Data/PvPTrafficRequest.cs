namespace AbiClientLib.Data
{
    // The random ship a player of the random-ship PvP mode flies, picked by the server among the player's ships.
    public class PvPRandomTrafficRequest
    {
        public string userId;
        public int[] ships;
    }

    public class PvPRandomTrafficResponse
    {
        /// <summary>
        /// Only 0 is success: the client then uses roomFilter and ship, and -1, -1 otherwise.
        /// </summary>
        public int status;
        public int roomFilter;
        public int ship;
    }

    // The room filter of a quick PvP match, so that players of the same mode, bet and strength meet; or a message
    // (with a link to follow) when the server turns the player away.
    public class PvPBalanceTrafficRequest
    {
        public string userId;
        public int cp;
        public int pvpType;
        public int bet;
        /// <summary>
        /// The BetType as its int value.
        /// </summary>
        public int betType;
        public int maxPlayer;
        public string extra;
    }

    public class PvPBalanceTrafficResponse
    {
        /// <summary>
        /// Only 0 is success; otherwise roomIndex, msg and actionLink are ignored.
        /// </summary>
        public int status;
        public int roomIndex;
        public string msg;
        public string actionLink;
    }

    // Whether the player may play a private PvP match now.
    public class ValidateBeforePlayRequest
    {
        public string userId;
    }

    public class ValidateBeforePlayResponse
    {
        /// <summary>
        /// 0 means the player may play; any other value means no.
        /// </summary>
        public int status;
    }
}
