// Stand-in for the Facebook SDK for Unity (Facebook.Unity), not rebuilt: called members only. No one is logged
// in (login is not covered yet); an app invite is logged with Debug.Log.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>The app's Facebook id (the SDK reads it from its settings asset): set by the host; empty until then.</summary>
        public static string AppId { get; set; } = "";

        public static bool IsLoggedIn { get; internal set; }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl) => Debug.Log("Facebook: app invite " + appLinkUrl);
        }
    }
}
