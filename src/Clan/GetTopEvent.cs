using System.Collections.Generic;
using AbiClientLib.Request;

// Reads the event's top players from the game server and keeps them, with the player's place (0: not on it).
public class GetTopEvent : RequestBehaviour<GetTopEventRequest, GetTopEventResponse>
{
    /// <summary>
    /// Sent as size: how many top players to ask for.
    /// </summary>
    public const int TOP_SIZE = 30;

    /// <summary>
    /// Static, so the last answer is shared by every reader; a failed answer keeps the previous
    /// list and rank.
    /// </summary>
    public static List<UserEvent> listTop = new List<UserEvent>();

    public static int rank;

    public void Request()
    {
        GetTopEventRequest _request = new GetTopEventRequest();
        _request.userId = GAMESTATE.user_id;
        _request.nameEvent = GAMESTATE.nameEvent;
        _request.size = TOP_SIZE;
        PostRequest(_request);
    }

    public override void Process(GetTopEventResponse data)
    {
        if (data != null && data.status == 0)
        {
            // A missing list becomes empty so screens can iterate it.
            listTop = data.users ?? new List<UserEvent>();
            rank = data.rank;
        }
        else
        {
            OnError(data == null ? "Error" : "Status " + data.status);
        }
    }
}
