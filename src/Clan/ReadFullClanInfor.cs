/*
 * Fetches the full info of a clan by id for a given user id and hands the whole response to the
 * result delegate. Process accepts it only when the status is 0 and both clan and members are
 * present. Anything else, including a null response or an error, calls errorResult with false and
 * no message.
 */
using System;
using Clan;
using UnityEngine;

public class ReadFullClanInfor : ClanRequestBehaviour<Clan.ReadFullClanInfoRequest, Clan.ReadFullClanInfoResponse>
{
    public delegate void DelegateReadFullClan(ReadFullClanInfoResponse data);
    private DelegateReadFullClan result;
    private Action<bool> errorResult;
    public void Request(string userId,int clanId,DelegateReadFullClan result,Action<bool> errorResult)
    {
        this.result = result;
        this.errorResult = errorResult;
        ReadFullClanInfoRequest _request = new ReadFullClanInfoRequest();
        _request.userId = userId;
        _request.clanId = clanId;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        errorResult.Invoke(false);
        base.OnError(error);
    }

    public override void Process(ReadFullClanInfoResponse data)
    {
        if (data != null) Debug.Log(data.status);
        if (data != null && data.status == 0 && data.clan != null && data.members != null)
        {
            result.Invoke(data);
        }
        else
        {
            errorResult.Invoke(false);
        }
    }
}
