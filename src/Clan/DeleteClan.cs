/*
 * Asks the server to delete the current user's clan, sending only the user id, and reports the
 * outcome to the callbacks that Request stores. Status 0 gives true, any other status gives false
 * with the status as text, and a null response gives false with "Error". No local clan state is
 * cleared here.
 */
using System;
using Clan;

public class DeleteClan : ClanRequestBehaviour<Clan.DeleteClanRequest, Clan.DeleteClanResponse>
{
    private Action<bool> result;
    private Action<string> resultString;
    public  void Request(Action<bool> result, Action<string> resultString)
    {
        this.result = result;
        this.resultString = resultString;
        DeleteClanRequest _request = new  DeleteClanRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(DeleteClanResponse data)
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
