using System;

namespace AbiClientLib.Request
{
    // Joins the player to the tournament of a date and start time on the game's server, paying its entry fee.
    public class PlayTournament
    {
        /// <summary>
        /// The game's server keeps no tournaments yet: the callback reports that the join was not confirmed
        /// </summary>
        public void Play(string date, string start, int req, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
