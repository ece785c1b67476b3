using System;
using AbiClientLib.Request;
using UnityEngine;

// Tells the game server this copy's version; the answer says whether a newer one is out, and the message to show.
public class CheckVersionUpdate : RequestBehaviour<CheckVersionUpdateRequest, CheckVersionUpdateResponse>
{
    private Action<bool, string> result;

    public void Request(Action<bool, string> result)
    {
        this.result = result;
        CheckVersionUpdateRequest _request = new CheckVersionUpdateRequest();
        // Application.version is the app's version string from the player settings.
        _request.version = Application.version;
        _request.platform = Application.platform.ToString();
        PostRequest(_request);
    }

    public override void OnError(string error)
    {
        base.OnError(error);
        // On failure no update is reported and the message is the error text.
        result.Invoke(false, error);
    }

    public override void Process(CheckVersionUpdateResponse data)
    {
        if (data != null && data.status == 0)
        {
            result.Invoke(data.needUpdate, data.message);
        }
        else
        {
            // A null answer or non-zero status also counts as no update needed.
            result.Invoke(false, "Error");
        }
    }
}
