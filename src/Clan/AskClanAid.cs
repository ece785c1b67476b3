/*
 * Posts the aid type for GAMESTATE.user_id and sends the answer down one of two paths. A null
 * answer or an error goes to resultString, and so does any non-zero status, turned into text by
 * DungRequestBehaviour.ConverClanSttToString.
 */
using System;
using Clan;

// Asks the player's clan for aid; the callback gets the stored request and the seconds until the player may ask again.
public class AskClanAid : ClanRequestBehaviour<Clan.AskClanAidRequest, Clan.AskClanAidResponse>
{
    private Action<ClanAid, long> result;
    private Action<string> resultString;

    public void Request(ClanAidType type, Action<ClanAid, long> result, Action<string> resultString)
    {
        // Both callbacks are kept in fields, so a second Request made before the first answer
        // arrives replaces them, and both answers then reach the second caller.
        this.result = result;
        this.resultString = resultString;
        AskClanAidRequest _request = new AskClanAidRequest();
        _request.userId = GAMESTATE.user_id;
        _request.type = type;
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        resultString.Invoke(error);
    }

    public override void Process(AskClanAidResponse data)
    {
        if (data == null)
        {
            resultString.Invoke("Error");
        }
        else if (data.status == 0)
        {
            result.Invoke(data.aid, data.delay);
        }
        else
        {
            // A status of 101, for example, reaches the caller as "You are not in a clan".
            resultString.Invoke(Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status));
        }
    }
}
