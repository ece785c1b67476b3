using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Joins the player (GAMESTATE.user_id) to the tournament of their league, date and start time on the game's server, paying
    // its entry fee into the prize pool; the callback, if any, gets whether the server took the join (no answer counts as no).
    public class PlayTournament : RequestBehaviour<PlayTournamentRequest, PlayTournamentResponse>
    {
        private Action<bool> callback;

        public void Play(string date, string start, int req, Action<bool> callback)
        {
            this.callback = callback;
            PlayTournamentRequest request = new PlayTournamentRequest();
            request.id = GAMESTATE.user_id;
            request.nickname = GAMESTATE.name;
            request.league = ItemManager.tournamentLeague;
            request.date = date;
            request.start = start;
            request.req = req;
            PostRequest(request);
        }

        public override void OnError(string error)
        {
            base.OnError(error);
            Done(false);
        }

        public override void Process(PlayTournamentResponse data)
        {
            Done(data != null && data.status == 0);
        }

        private void Done(bool joined)
        {
            if (callback != null)
            {
                callback(joined);
            }
        }
    }
}
