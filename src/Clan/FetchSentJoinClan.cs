/*
 * Reads the first 10 join requests the current user has sent, delivers them through the
 * resultFethSentJoinClan delegate and then reports true. Errors, nonzero statuses and null
 * responses report false with a message and never call the delegate.
 */
using System;
using System.Collections.Generic;
using Clan;

public class FethSentJoinClan : ClanRequestBehaviour<Clan.FetchSentJoinClanRequest, Clan.FetchSentJoinClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public delegate void DelegateResultFethSentJoinClan(List<JoinClanReq> clanInfo);

    public DelegateResultFethSentJoinClan resultFethSentJoinClan;

    public void Request(Action<bool> result, Action<string> resultString, DelegateResultFethSentJoinClan resultFethSentJoinClan)
    {
        this.result = result;
        this.resultString = resultString;
        this.resultFethSentJoinClan = resultFethSentJoinClan;
        FetchSentJoinClanRequest _request = new FetchSentJoinClanRequest();
        _request.userId = GAMESTATE.user_id;
        _request.skip = 0;
        _request.limit = 10;
        PostRequest(_request);
    }
    /// <summary>
    /// The callbacks run before the base handler, so whatever the base handler does happens after
    /// the caller has already been told of the failure.
    /// </summary>
    public override void OnError(string error)
    {
        result.Invoke(false);
        resultString.Invoke(error);
        base.OnError(error);
    }

    public override void Process(FetchSentJoinClanResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
                // Because the list is delivered before result(true), a success handler can assume
                // the list has already arrived.
                resultFethSentJoinClan.Invoke(data.records);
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
