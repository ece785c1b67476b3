using System;
using AbiClientLib.Request;

// Asks the game server which event runs and its window: the event's name is kept (its coins and level are kept under
// it) and TimeEvent follows the window. The callback, if any, tells whether the server answered.
public class GetInforEvent : RequestBehaviour<GetInforEventRequest, GetInforEventResponse>
{
    private Action<bool> result;

    public void RequestEventInfoRequest(Action<bool> result)
    {
        // May be null; Done checks before calling it.
        this.result = result;
        GetInforEventRequest _request = new GetInforEventRequest();
        _request.userId = GAMESTATE.user_id;
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        Done(false);
    }

    public override void Process(GetInforEventResponse data)
    {
        if (data != null && data.status == 0)
        {
            // A missing name is stored as empty, so no event counts as the empty name.
            GAMESTATE.nameEvent = data.nameEvent ?? string.Empty;
            // Called even with the empty name, so the window is always replaced by the latest
            // answer.
            TimeEvent.SetWindow(GAMESTATE.nameEvent, data.startIn, data.endIn, data.awardEndIn);
            Done(true);
        }
        else
        {
            // A failed answer keeps the name and window from before.
            Done(false);
        }
    }

    private void Done(bool answered)
    {
        if (result != null)
        {
            result.Invoke(answered);
        }
    }
}
