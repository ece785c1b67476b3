using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Asks the server whether PvP with random ships is open now, and how long until it closes (or opens), in milliseconds.
    // When the server cannot answer, the mode counts as closed.
    public class ReadPvPRandomInfoBehaviour : RequestBehaviour<ReadPvPRandomInfoRequest, ReadPvPRandomInfoResponse>
    {
        /// <summary>
        /// Arguments: open now, isRandomPlaying, and the remaining time in milliseconds.
        /// </summary>
        private Action<bool, bool, long> result;

        public void Request(Action<bool, bool, long> result)
        {
            this.result = result;
            ReadPvPRandomInfoRequest request = new ReadPvPRandomInfoRequest();
            request.userId = GAMESTATE.user_id;
            PostRequest(request);
        }

        public override void OnError(string error)
        {
            base.OnError(error);
            // Closed, not playing, no time left; the caller always gets an answer.
            result.Invoke(false, false, 0L);
        }

        public override void Process(ReadPvPRandomInfoResponse data)
        {
            // A null body or a nonzero status reads as closed, without a log.
            if (data != null && data.status == 0)
            {
                result.Invoke(data.isPvPRandom, data.isRandomPlaying, data.remainTime);
            }
            else
            {
                result.Invoke(false, false, 0L);
            }
        }
    }
}
