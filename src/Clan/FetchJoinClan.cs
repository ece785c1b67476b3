/*
 * Fetches up to 50 join requests, starting from the first, and hands the list to a delegate before
 * reporting success. Request stores three callbacks: the list delegate, a boolean result and a
 * message. Errors and failing statuses use only the last two, so the list delegate runs only on
 * status 0.
 */
using System;
using System.Collections.Generic;
using Clan;

public class FetchJoinClan : ClanRequestBehaviour<Clan.FetchJoinClanRequest, Clan.FetchJoinClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public delegate void DelegateReqJoinClan(List<JoinClanReq> joinClanReqs);
    public DelegateReqJoinClan resultJoinCLanReqs;

    public void Request(Action<bool> result, Action<string> resultString, DelegateReqJoinClan resultJoinCLanReqs)
    {
        this.result = result;
        this.resultString = resultString;
        this.resultJoinCLanReqs = resultJoinCLanReqs;
        FetchJoinClanRequest _request = new FetchJoinClanRequest();
        _request.skip = 0;
        _request.limit = 50;
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(FetchJoinClanResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                // The list goes out before result(true), so a success handler can count on the
                // records having been delivered already.
                resultJoinCLanReqs.Invoke(data.records);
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
