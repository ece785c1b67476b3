using System;
using AbiClientLib.Request;

// One request of FirebaseTournament to the tournaments' store: sent once, its answer (null when none came or the store
// refused it) handed to the callback, then the request is removed.
public class FirebaseTournamentCall<TRequest, TResponse> : RequestBehaviour<TRequest, TResponse> where TResponse : FirebaseTournamentResponse
{
    private Action<TResponse> callback;

    public void Send(TRequest request, Action<TResponse> callback)
    {
        this.callback = callback;
        PostRequest(request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        Done(null);
    }

    public override void Process(TResponse data)
    {
        Done(data != null && data.status == 0 ? data : null);
    }

    private void Done(TResponse data)
    {
        Destroy(this);
        callback(data);
    }
}
