// Stand-in for the local-notification plugin (the phone's notification service, not rebuilt): it keeps the
// notifications scheduled and logs them; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    static readonly Dictionary<int, (DateTime at, string title, string message)> scheduled = new Dictionary<int, (DateTime, string, string)>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        scheduled[id] = (DateTime.Now + delay, title, message);
        Debug.Log($"Notification {id} at {scheduled[id].at:u}: {title} - {message}");
    }

    public static void ClearNotifications() => scheduled.Clear();
}
