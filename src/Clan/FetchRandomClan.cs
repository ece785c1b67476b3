/*
 * Asks for a batch of random clans, sending the given gold and level values, and passes the
 * returned list to resultClan before signalling success. Request stores all three callbacks. Only
 * status 0 reaches resultClan; errors, nonzero statuses and null responses report false with a
 * message.
 */
using System;
using System.Collections.Generic;
using Clan;

public class FetchRandomClan : ClanRequestBehaviour<Clan.FetchRandomClanRequest, Clan.FetchRandomClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public delegate void DelegateResultClan(List<ClanInfo> clanInfo);

    public DelegateResultClan resultClan;

    public void Request(int gold, int level,Action<bool> result, Action<string> resultString, DelegateResultClan resultClan)
    {
        this.result = result;
        this.resultString = resultString;
        this.resultClan = resultClan;
        FetchRandomClanRequest _request = new FetchRandomClanRequest();
        _request.gold = gold;
        _request.userId = GAMESTATE.user_id;
        _request.level = level;
        // The batch size is fixed here at 10 and is not taken from the caller.
        _request.size = 10;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(FetchRandomClanResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                resultClan.Invoke(data.clans);
                result.Invoke(true);
            }
            else
            {
                var stt = Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status);
                result.Invoke(false);
                resultString.Invoke(stt);
            }
        }
        else
        {
            result.Invoke(false);
            resultString.Invoke("Error");
        }
    }
}
