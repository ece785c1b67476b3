/*
 * Submits edited clan settings with the current user's id and name, and reports the server's
 * answer through the boolean and message callbacks. Success only signals true; the cached clan
 * info in GAMESTATE is not touched here.
 */
using Clan;
using UnityEngine;

public class EditClan : ClanRequestBehaviour<Clan.EditClanRequest, Clan.EditClanResponse>
{
    private System.Action<bool> result;
    private System.Action<string> resultString;

    public void Request(ClanInfo clan, System.Action<bool> result, System.Action<string> resultString)
    {
        
        this.result = result;
        this.resultString = resultString;
        EditClanRequest _request = new EditClanRequest();
        _request.clan = clan;
        // Writes the join fee being sent to the debug log.
        Debug.Log("kkkkk Edit Clan" + clan.joinFee);
        _request.name = GAMESTATE.name;
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }
    public override void OnError(string error)
    {
        base.OnError(error);
        result.Invoke(false);
        resultString.Invoke(error);
    }

    public override void Process(EditClanResponse data)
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
