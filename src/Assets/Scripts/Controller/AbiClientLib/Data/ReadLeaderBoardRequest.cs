using System.Collections.Generic;

namespace AbiClientLib.Data
{
    // The top of the leaderboard (of the country when one is named) and the asker's place on it (0 = not on it).
    public class ReadLeaderBoardRequest
    {
        public string userId;
        public string countryCode;
        /// <summary>
        /// How many users from the top are asked for.
        /// </summary>
        public int size;
    }

    public class ReadLeaderBoardResponse
    {
        /// <summary>
        /// 0 means success, as in the other responses.
        /// </summary>
        public int status;
        public List<User> users;
        public int rank;
    }
}
