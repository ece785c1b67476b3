/// <summary>
/// PushEvent fills these from GAMESTATE and its arguments; on status 0 the reply's rank is only
/// logged.
/// </summary>
public class PushEventRequest
{
    public string userId;
    public string name;
    public string countryCode;
    public string nameEvent;
    public int coin;
    public int level;
}

public class PushEventResponse
{
    public int status;
    public int rank;
}
