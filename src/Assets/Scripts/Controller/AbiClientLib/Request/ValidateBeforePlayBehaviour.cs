using System;
using AbiClientLib.Data;

namespace AbiClientLib.Request
{
    // Asks the server whether the player may play a private PvP match now; no answer counts as no.
    public class ValidateBeforePlayBehaviour : RequestBehaviour<ValidateBeforePlayRequest, ValidateBeforePlayResponse>
    {
        /// <summary>
        /// One pending callback: a second Request before the answer replaces it.
        /// </summary>
        private Action<bool> result;

        public void Request(Action<bool> result)
        {
            this.result = result;
            ValidateBeforePlayRequest request = new ValidateBeforePlayRequest();
            request.userId = GAMESTATE.user_id;
            PostRequest(request);
        }

        public override void OnError(string error)
        {
            base.OnError(error);
            // An error reads as not allowed, so the caller always gets an answer.
            result.Invoke(false);
        }

        public override void Process(ValidateBeforePlayResponse data)
        {
            // A null body or a nonzero status gives false, without a log.
            result.Invoke(data != null && data.status == 0);
        }
    }
}
