using AbiClientLib.Request;

// Tells the game server that the player joins (or leaves) a boss world. Nothing comes back to the game: a failure is only logged.
public class JoinBossWorld : RequestBehaviour<JoinBossWorldRequest, JoinBossWorldResponse>
{
    public void RequestJoinBossWorld(bool isJoin, string bossWorldId)
    {
        JoinBossWorldRequest _request = new JoinBossWorldRequest();
        _request.userId = GAMESTATE.user_id;
        _request.bossWorldId = bossWorldId;
        // false tells the server the player leaves the boss world.
        _request.isJoin = isJoin;
        PostRequest(_request);
    }

    public override void Process(JoinBossWorldResponse data)
    {
        if (data == null || data.status != 0)
        {
            OnError(data == null ? "Error" : "Status " + data.status);
        }
    }
}
