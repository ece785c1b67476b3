using System.Collections.Generic;
using AbiClientLib.Request;

// Sends the wave an endless run reached and the seconds it took to the game server, which keeps each signed-in
// player's best; the answer, the endless leaderboard's top, is kept in GAMESTATE.ENDLESS for its screen.
public class PushEndless : RequestBehaviour<PushEndlessRequest, PushEndlessResponse>
{
    public const int TOP_SIZE = 10;

    public void Request(int wave, int second)
    {
        PushEndlessRequest _request = new PushEndlessRequest();
        _request.userId = GAMESTATE.user_id;
        _request.name = GAMESTATE.name;
        // The player's own flag code, shown next to their name on the leaderboard.
        _request.countryCode = TSingleton<FlagManager>.Instance.GetMyContryCode();
        _request.wave = wave;
        _request.second = second;
        // The leaderboard's top ten come back in the answer.
        _request.size = TOP_SIZE;
        PostRequest(_request);
    }

    public override void Process(PushEndlessResponse data)
    {
        if (data != null && data.status == 0)
        {
            // A missing list becomes empty; a failed answer keeps the board from before.
            GAMESTATE.ENDLESS = data.users ?? new List<UserEndless>();
        }
        else
        {
            OnError(data == null ? "Error" : "Status " + data.status);
        }
    }
}
