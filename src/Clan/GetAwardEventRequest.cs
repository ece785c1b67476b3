/// <summary>
/// Names the player and the event; the answer holds a status and the award.
/// </summary>
public class GetAwardEventRequest
{
    public string userId;
    public string nameEvent;
}

public class GetAwardEventResponse
{
    public int status;
    public int award;
}
