/*
 * Fetches the first 10 received clan PvP requests for the current user and passes the records to
 * the list callback. There is no boolean outcome: success delivers the list, while errors, nonzero
 * statuses and null responses call only resultString, so a caller waiting on the list hears
 * nothing from it on failure.
 */
using System;
using System.Collections.Generic;
using Clan;

public class FetchReceivedClanPvP : ClanRequestBehaviour<Clan.FetchReceivedClanPvPRequest, Clan.FetchReceivedClanPvPResponse>
{
    private Action<List<ClanPvPReq>> result;
    private Action<string> resultString;

    public void Request(Action<List<ClanPvPReq>> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        FetchReceivedClanPvPRequest _request = new FetchReceivedClanPvPRequest();
        _request.userId = GAMESTATE.user_id;
        _request.skip = 0;
        _request.limit = 10;
        PostRequest(_request);
     
    }
    public override void OnError(string error)
    {
        resultString.Invoke(error);
    }

    public override void Process(FetchReceivedClanPvPResponse data)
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
