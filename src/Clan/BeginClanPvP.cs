/*
 * Posts a request to begin the clan PvP match named by matchId for the current user; the error and
 * response handlers do nothing in any case, so callers get no result back from this class.
 */
using UnityEngine;
using Clan;

public class BeginClanPvP : ClanRequestBehaviour<Clan.BeginClanPvPMatchRequest, Clan.BeginClanPvPMatchResponse>
{
    public void Request(string matchId)
    {
        BeginClanPvPMatchRequest _request = new BeginClanPvPMatchRequest();
        _request.userId = GAMESTATE.user_id;
        _request.matchId = matchId;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        
    }

    public override void Process(BeginClanPvPMatchResponse data)
    {
      
        if (data != null)
        {
            if (data.status == 0)
            {
               
            }
            else
            {
            }
        }
        else
        {
        }
    }
}
