using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Sends the player's result in the tournament of their league, date and start time to the game's server, which keeps their
    // best and answers with the tournament's prize pool, players and ranking. The callback gets that answer; it is not called
    // when none comes or the server does not take the result (the player did not join that tournament).
    public class UpdateTopTournament : RequestBehaviour<UpdateTopTournamentRequest, UpdateTopTournamentResponse>
    {
        private Action<TournamentTopDetail> callback;

        public void UpdateTournament(string date, string start, TournamentUserScore userScore, Action<TournamentTopDetail> callback)
        {
            this.callback = callback;
            UpdateTopTournamentRequest request = new UpdateTopTournamentRequest();
            request.league = ItemManager.tournamentLeague;
            request.date = date;
            request.start = start;
            request.userScore = userScore;
            PostRequest(request);
        }

        public override void Process(UpdateTopTournamentResponse data)
        {
            if (data != null && data.status == 0 && callback != null)
            {
                callback(data);
            }
        }
    }
}
