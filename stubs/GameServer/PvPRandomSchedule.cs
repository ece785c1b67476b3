// Stand-in for the game's own server (not rebuilt): when the PvP mode with random ships is open.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// The random-ship PvP mode opens for Open at the start of every Cycle, counted from Start (UTC midnight of the day
    /// the server started, unless set).
    /// </summary>
    public sealed class PvPRandomSchedule
    {
        public bool Enabled { get; set; } = true;
        public DateTime Start { get; set; } = DateTime.UtcNow.Date;
        public TimeSpan Cycle { get; set; } = TimeSpan.FromHours(4);
        public TimeSpan Open { get; set; } = TimeSpan.FromHours(1);

        /// <summary>{userId} → {status, isPvPRandom, isRandomPlaying, remainTime}: remainTime is the milliseconds until the mode closes when it is open, until it opens when it is not.</summary>
        public JsonObject Read(JsonObject request)
        {
            DateTime now = DateTime.UtcNow;
            bool playing = false;
            long remain = 0;
            if (Enabled && Cycle > TimeSpan.Zero)
            {
                long cycle = Cycle.Ticks;
                long into = (now - Start).Ticks % cycle;
                if (into < 0) into += cycle;
                playing = into < Open.Ticks;
                remain = (long)TimeSpan.FromTicks(playing ? Open.Ticks - into : cycle - into).TotalMilliseconds;
            }

            JsonObject answer = Json.Ok();
            answer["isPvPRandom"] = Enabled;
            answer["isRandomPlaying"] = playing;
            answer["remainTime"] = remain;
            return answer;
        }
    }
}
