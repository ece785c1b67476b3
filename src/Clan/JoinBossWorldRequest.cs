/// <summary>
/// JoinBossWorld fills these; it treats any status other than 0 as an error and logs it.
/// </summary>
public class JoinBossWorldRequest
{
    public string userId;
    public string bossWorldId;
    public bool isJoin;
}

public class JoinBossWorldResponse
{
    public int status;
    public int players;
}
