using System;
using UnityEngine;

// The game's clock: the device's date and time when it is first read, carried on by the engine's real time since then.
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
}
