using UnityEngine;

// Keeps a player from flooding a chat channel: a message may follow the last one sent only after a few seconds.
public class ChatTimeValidator
{
    public const float MIN_SECONDS_BETWEEN_MSG = 3f;

    private float lastSentTime = -MIN_SECONDS_BETWEEN_MSG;

    // Whether a message may be sent now; if so, it counts as sent now.
    public bool IsCanSendNextMsg()
    {
        if (Time.unscaledTime - lastSentTime < MIN_SECONDS_BETWEEN_MSG)
        {
            return false;
        }
        lastSentTime = Time.unscaledTime;
        return true;
    }

    // The whole seconds left before the next message may be sent.
    public int WaitingTimeForNextMsg
    {
        get { return Mathf.Max(0, Mathf.CeilToInt(lastSentTime + MIN_SECONDS_BETWEEN_MSG - Time.unscaledTime)); }
    }
}
