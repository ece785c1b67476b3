/*
 * Sends a clan PvP challenge for the current user to the clan whose id is opID and reports through
 * the callbacks that Request stores. Status 0 gives true, other statuses give false and their
 * text, and a null response gives false and "Error". OnError passes the message first and then
 * false, without calling the base handler.
 */
using System;
using Clan;

public class SendClanPvP : ClanRequestBehaviour<Clan.SendClanPvPRequest, Clan.SendClanPvPResponse>
{
    private Action<bool> result;
    private Action<string> resultString;

    public void Request(int opID, Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        SendClanPvPRequest _request = new SendClanPvPRequest();
        _request.userId = GAMESTATE.user_id;
        _request.opClanId = opID;
        PostRequest(_request);
     
    }
    public override void OnError(string error)
    {
        resultString.Invoke(error);
        result.Invoke(false);
    }

    public override void Process(SendClanPvPResponse data)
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
