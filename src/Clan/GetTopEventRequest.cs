using System.Collections.Generic;

public class GetTopEventRequest
{
    public string userId;
    public string nameEvent;
    /// <summary>
    /// How many players to return; GetTopEvent sends 30.
    /// </summary>
    public int size;
}

public class GetTopEventResponse
{
    public int status;
    public List<UserEvent> users;
    public int rank;
}

// A player on the event's top: the coins they have and the event level they reached.
public class UserEvent
{
    public string id;
    public string name;
    public string countryCode;
    public int coin;
    public int level;
}
