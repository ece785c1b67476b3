/*
 * Asks the server to take the current user out of their clan and reports through the callbacks
 * that Request stores. Status 0 means true, other statuses pass false plus their text, and a null
 * response passes false plus "Error". The cached clan and member info stay as they were.
 */
using System;
using Clan;

public class LeaveClan : ClanRequestBehaviour<Clan.LeaveClanRequest, Clan.LeaveClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public void Request(Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        LeaveClanRequest _request = new LeaveClanRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(LeaveClanResponse data)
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
