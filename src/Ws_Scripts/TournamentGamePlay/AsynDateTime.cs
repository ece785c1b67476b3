using System;
using UnityEngine;

// The game's clock: the time of the game's servers, synced when the tournaments' config is read (Sync), carried on by the
// engine's real time since then; before the first sync, the device's date and time when it is first read.
public static class AsynDateTime
{
    private static DateTime startDateTime;
    private static float startRealtime;
    private static bool started;

    public static DateTime Now
    {
        get
        {
            if (!started || Time.realtimeSinceStartup < startRealtime)
            {
                startDateTime = DateTime.Now;
                startRealtime = Time.realtimeSinceStartup;
                started = true;
            }
            return startDateTime.AddSeconds(Time.realtimeSinceStartup - startRealtime);
        }
    }

    /// <summary>
    /// Sets the clock to the servers' time, as it is now
    /// </summary>
    public static void Sync(DateTime serverNow)
    {
        startDateTime = serverNow;
        startRealtime = Time.realtimeSinceStartup;
        started = true;
    }
}
