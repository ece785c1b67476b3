/*
 * Asks the server to enlarge the current user's clan, sending only the user id, and reports the
 * outcome through the callbacks that Request stores. Status 0 gives true, other statuses give
 * false and their text, and a null response gives false and "Error".
 */
using System;
using Clan;

public class ExpandClan : ClanRequestBehaviour<Clan.ExpandClanSizeRequest, Clan.ExpandClanSizeResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public void Request(Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        ExpandClanSizeRequest _request = new ExpandClanSizeRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    /// <summary>
    /// Here both callbacks run before the base handler, the reverse of most other clan requests.
    /// </summary>
    public override void OnError(string error)
    {
        resultString.Invoke(error);
        result.Invoke(false);
        base.OnError(error);
    }

    public override void Process(ExpandClanSizeResponse data)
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
