/*
 * Fetches one page of clan PvP requests sent for the current user, with skip 0 and limit 10, and
 * hands the records to the list callback. Every kind of failure, whether an error, a nonzero
 * status or a null response, goes only to resultString and never to the list callback.
 */
using System;
using System.Collections.Generic;
using Clan;

public class FetchSentClanPvP : ClanRequestBehaviour<Clan.FetchSentClanPvPRequest, Clan.FetchSentClanPvPResponse>
{
    private Action<List<ClanPvPReq>> result;
    private Action<string> resultString;

    public void Request(Action<List<ClanPvPReq>> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        FetchSentClanPvPRequest _request = new FetchSentClanPvPRequest();
        _request.userId = GAMESTATE.user_id;
        _request.skip = 0;
        _request.limit = 10;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        resultString.Invoke(error);
    }

    public override void Process(FetchSentClanPvPResponse data)
    {
        
        if (data != null)
        {
            if (data.status == 0)
            {
              
                result.Invoke(data.records);
            }
            else
            {
                var stt = Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status);
                resultString.Invoke(stt);
            }
        }
        else
        {
            resultString.Invoke("Error");
        }
    }
}
