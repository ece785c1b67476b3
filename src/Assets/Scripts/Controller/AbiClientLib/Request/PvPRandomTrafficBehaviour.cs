using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Asks the server which of the player's ships to fly in the random-ship PvP mode, and the room filter that goes
    // with it. When the server cannot answer, the result is -1, -1: the game then picks a ship itself.
    public class PvPRandomTrafficBehaviour : RequestBehaviour<PvPRandomTrafficRequest, PvPRandomTrafficResponse>
    {
        /// <summary>
        /// One pending callback: a second Request before the answer replaces it.
        /// </summary>
        private Action<int, int> result;

        public void Request(UserShip userShip, Action<int, int> result)
        {
            this.result = result;
            PvPRandomTrafficRequest request = new PvPRandomTrafficRequest();
            request.userId = userShip.userId;
            // The array is sent as it is; the server picks among these ships.
            request.ships = userShip.ships;
            PostRequest(request);
        }

        public override void OnError(string error)
        {
            base.OnError(error);
            // Errors, a null body and a nonzero status all give -1, -1; only an error is logged.
            result.Invoke(-1, -1);
        }

        public override void Process(PvPRandomTrafficResponse data)
        {
            if (data != null && data.status == 0)
            {
                result.Invoke(data.roomFilter, data.ship);
            }
            else
            {
                result.Invoke(-1, -1);
            }
        }
    }
}
