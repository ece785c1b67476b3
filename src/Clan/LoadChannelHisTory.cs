using System;
using System.Collections.Generic;
using AbiClientLib.Request;

// Reads a chat channel's last messages from the game server; the callback gets them and the channel's name, or nulls when the server cannot answer.
public class LoadChannelHisTory : RequestBehaviour<LoadChannelHistoryRequest, LoadChannelHistoryResponse>
{
    private Action<List<ChannelMsg>, string> result;

    public void Request(string channel, Action<List<ChannelMsg>, string> result)
    {
        // Kept on the shared component, so a second Request before the answer replaces this
        // callback.
        this.result = result;
        LoadChannelHistoryRequest _request = new LoadChannelHistoryRequest();
        _request.channel = channel;
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        // Both values are null on any failure, so callers must check before use.
        result.Invoke(null, null);
    }

    public override void Process(LoadChannelHistoryResponse data)
    {
        if (data != null && data.status == 0)
        {
            // The channel comes from the answer, so callers can match it to the channel asked for.
            result.Invoke(data.messages, data.channel);
        }
        else
        {
            result.Invoke(null, null);
        }
    }
}
