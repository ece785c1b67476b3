/*
 * Cancels a clan PvP request that the current user sent earlier, named by reqId, and reports
 * through the result and message callbacks that Request stores. Status 0 gives true, a nonzero
 * status gives false and the status as text, and a null response gives false and "Error".
 */
using System;
using Clan;

public class CancelSentClanPvP : ClanRequestBehaviour<Clan.CancelSentClanPvPRequest, Clan.CancelSentClanPvPResponse>
{
    private Action<bool> result;
    private Action<string> resultString;

    public void Request(string reqId, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        CancelSentClanPvPRequest _request = new CancelSentClanPvPRequest();
        _request.reqId = reqId;
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
     
    }
    /// <summary>
    /// Unlike Process, this passes the message first and the boolean second, and it does not call
    /// the base handler.
    /// </summary>
    public override void OnError(string error)
    {
        resultString.Invoke(error);
        result.Invoke(false);
    }

    public override void Process(CancelSentClanPvPResponse data)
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
