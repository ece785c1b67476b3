using AbiClientLib.Request;
using UnityEngine;

// Sends the player's event coins and level to the game server, which ranks the event's players by them. Nothing comes
// back to the game: a failure is only logged.
public class PushEvent : RequestBehaviour<PushEventRequest, PushEventResponse>
{
    public void Requestt(int coin, int level)
    {
        // The event's name comes from GAMESTATE.nameEvent, so it must be set before this request
        // is sent.
        PushEventRequest _request = new PushEventRequest();
        _request.userId = GAMESTATE.user_id;
        _request.name = GAMESTATE.name;
        _request.countryCode = TSingleton<FlagManager>.Instance.GetMyContryCode();
        _request.nameEvent = GAMESTATE.nameEvent;
        _request.coin = coin;
        _request.level = level;
        PostRequest(_request);
    }

    public override void Process(PushEventResponse data)
    {
        // A null answer or any status other than 0 is a failure, passed to OnError with its
        // reason.
        if (data == null || data.status != 0)
        {
            OnError(data == null ? "Error" : "Status " + data.status);
        }
        else
        {
            Debug.Log("Event " + GAMESTATE.nameEvent + ": rank " + data.rank);
        }
    }
}
