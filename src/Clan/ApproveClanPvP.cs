/*
 * Sends an answer to a clan PvP request and reports the outcome through two callbacks that Request
 * stores. Process reports true on status 0. On a nonzero status or a null response it reports
 * false plus a message, and OnError reports the error text and then false.
 */
using System;
using Clan;

public class ApproveClanPvP : ClanRequestBehaviour<Clan.ApproveClanPvPRequest, Clan.ApproveClanPvPResponse>
{
    private Action<bool> result;
    private Action<string> resultString;

    /// <summary>
    /// type becomes the request's accept flag, so true accepts and false rejects the request named
    /// by reqId.
    /// </summary>
    public void Request(bool type, string reqId, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ApproveClanPvPRequest _request = new ApproveClanPvPRequest();
        _request.accept = type;
        _request.reqId = reqId;
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        resultString.Invoke(error);
        result.Invoke(false);
    }

    public override void Process(ApproveClanPvPResponse data)
    {
        if (data != null)
        {
            if (data.status == 0)
            {
              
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
