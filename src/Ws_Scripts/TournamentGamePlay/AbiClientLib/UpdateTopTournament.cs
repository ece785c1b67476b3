using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Sends the player's result in the tournament of a date and start time to the game's server, which answers with the tournament's ranking.
    public class UpdateTopTournament
    {
        /// <summary>
        /// The game's server keeps no tournaments yet: the callback gets an answer with no players, no prize pool and no results
        /// </summary>
        public void UpdateTournament(string date, string start, TournamentUserScore userScore, Action<TournamentTopDetail> callback)
        {
            if (callback != null)
            {
                callback(new TournamentTopDetail());
            }
        }
    }
}
