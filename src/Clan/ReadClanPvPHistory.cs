/*
 * Reads the first 10 history records of the current clan PvP match and passes them to the list
 * callback. The match id and clan id come from GAMESTATE, so clanPvPMatch and clanInfo must
 * already be filled in, as ReadClanInfor does. Failures reach only resultString.
 */
using System;
using System.Collections.Generic;
using Clan;

public class ReadClanPvPHistory : ClanRequestBehaviour<Clan.ReadClanPvPHistoryRequest, Clan.ReadClanPvPHistoryResponse>
{
    private Action<List<ClanPvPHistory>> result;
    private Action<string> resultString;

    public void Request(Action<List<ClanPvPHistory>> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ReadClanPvPHistoryRequest _request = new ReadClanPvPHistoryRequest();
        // clanPvPMatch is read directly, so calling Request while it is null throws before
        // anything is posted.
        _request.matchId = GAMESTATE.clanPvPMatch.matchId;
        _request.skip = 0;
        _request.limit = 10;
        _request.clanId = GAMESTATE.clanInfo.clanId;
        PostRequest(_request);
      
    }
    public override void OnError(string error)
    {
        resultString.Invoke(error);
    }

    public override void Process(ReadClanPvPHistoryResponse data)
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
