/*
 * Posts GAMESTATE.user_id only, and routes the answer the same way AskClanAid does. A status of 0
 * passes delayAsk and then delayAccept to result. Null, an error or any other status passes a
 * message to resultString.
 */
using System;
using Clan;

// Reads how long the player waits before asking their clan for aid again, and before answering a clan mate's request.
public class GetClanAidInfo : ClanRequestBehaviour<Clan.GetClanAidInfoRequest, Clan.GetClanAidInfoResponse>
{
    private Action<long, long> result;
    private Action<string> resultString;

    public void Request(Action<long, long> result, Action<string> resultString)
    {
        // The callbacks are kept in fields, so a second Request made before the first answer
        // arrives replaces them.
        this.result = result;
        this.resultString = resultString;
        GetClanAidInfoRequest _request = new GetClanAidInfoRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        resultString.Invoke(error);
    }

    public override void Process(GetClanAidInfoResponse data)
    {
        if (data == null)
        {
            resultString.Invoke("Error");
        }
        else if (data.status == 0)
        {
            result.Invoke(data.delayAsk, data.delayAccept);
        }
        else
        {
            // A status of 109, for example, reaches the caller as "You cannot ask for aid yet".
            resultString.Invoke(Singleton<DungRequestBehaviour>.Instance.ConverClanSttToString((ClanStt)data.status));
        }
    }
}
