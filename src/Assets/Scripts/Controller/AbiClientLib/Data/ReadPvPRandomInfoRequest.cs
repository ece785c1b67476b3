/*
 * What ReadPvPRandomInfoBehaviour posts and gets back; only status 0 lets its fields reach the
 * caller.
 */
namespace AbiClientLib.Data
{
    public class ReadPvPRandomInfoRequest
    {
        public string userId;
    }

    public class ReadPvPRandomInfoResponse
    {
        public int status;
        public bool isPvPRandom;
        public bool isRandomPlaying;
        public long remainTime;
    }
}
