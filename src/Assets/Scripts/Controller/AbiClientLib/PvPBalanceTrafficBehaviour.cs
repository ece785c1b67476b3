using System;
using AbiClientLib.Data;
using AbiClientLib.Request;

namespace AbiClientLib
{
    // Asks the server for the room filter of a quick PvP match (the answer's index), or the message it has for the
    // player instead (and a link to follow). When the server cannot answer, the index is -1 and there is no message:
    // the game then uses its own filter for the mode.
    public class PvPBalanceTrafficBehaviour : RequestBehaviour<PvPBalanceTrafficRequest, PvPBalanceTrafficResponse>
    {
        /// <summary>
        /// There is one pending callback per behaviour. A second Request before the answer replaces
        /// it, so both answers go to the newer caller.
        /// </summary>
        private Action<int, string, string> result;

        public void Request(int cp, int pvpType, int bet, BetType betType, int maxPlayer, string extra, Action<int, string, string> result)
        {
            this.result = result;
            PvPBalanceTrafficRequest request = new PvPBalanceTrafficRequest();
            request.userId = GAMESTATE.user_id;
            request.cp = cp;
            request.pvpType = pvpType;
            request.bet = bet;
            request.betType = (int)betType;
            request.maxPlayer = maxPlayer;
            request.extra = extra;
            PostRequest(request);
        }

        public override void OnError(string error)
        {
            base.OnError(error);
            // The base logs first. The caller always gets an answer: -1 and empty strings.
            result.Invoke(-1, string.Empty, string.Empty);
        }

        public override void Process(PvPBalanceTrafficResponse data)
        {
            // A null body or a nonzero status is handled like an error, but without a log.
            if (data != null && data.status == 0)
            {
                result.Invoke(data.roomIndex, data.msg, data.actionLink);
            }
            else
            {
                result.Invoke(-1, string.Empty, string.Empty);
            }
        }
    }
}
