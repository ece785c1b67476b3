// Stand-in for the AppsFlyer SDK (attribution analytics, not rebuilt): events are logged.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Debug.Log("AppsFlyer: " + eventName + " " + string.Join(", ", eventValues));
}
