using System;
using AbiClientLib.Request;

// Asks the game server for the player's award in the event: once the event has ended, the place they finished in
// (1 the first); 0 while it runs, or when they did not play it or the server cannot answer.
public class GetAwardEvent : RequestBehaviour<GetAwardEventRequest, GetAwardEventResponse>
{
    private Action<int> result;

    public void RequestAwardEvent(Action<int> result)
    {
        this.result = result;
        GetAwardEventRequest _request = new GetAwardEventRequest();
        _request.userId = GAMESTATE.user_id;
        // The event named by the last GetInforEvent answer; empty before one arrives.
        _request.nameEvent = GAMESTATE.nameEvent;
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        // An error reads as 0, so the callback cannot tell it from no award.
        result.Invoke(0);
    }

    public override void Process(GetAwardEventResponse data)
    {
        result.Invoke(data != null && data.status == 0 ? data.award : 0);
    }
}
