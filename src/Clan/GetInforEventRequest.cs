public class GetInforEventRequest
{
    /// <summary>
    /// Only the user is sent; the server picks the event.
    /// </summary>
    public string userId;
}

// The event running (no name: none) and its window, in seconds from now: it starts, ends, and its awards end.
public class GetInforEventResponse
{
    public int status;
    public string nameEvent;
    public int startIn;
    public int endIn;
    public int awardEndIn;
}
