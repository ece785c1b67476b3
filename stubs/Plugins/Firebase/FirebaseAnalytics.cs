// Stand-in for Google Analytics for Firebase (Firebase.Analytics), not rebuilt: called members only. An event
// is logged with Debug.Log, e.g. "Analytics: Inapp gold_pack=1".
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("Analytics: " + name);

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Debug.Log($"Analytics: {name} {parameterName}={parameterValue}");

        public static void LogEvent(string name, string parameterName, int parameterValue) =>
            Debug.Log($"Analytics: {name} {parameterName}={parameterValue}");

        /// <summary>
        /// Only logged here, unlike Firebase, which records the property against the user for later
        /// events.
        /// </summary>
        public static void SetUserProperty(string name, string property) => Debug.Log($"Analytics: user {name}={property}");
    }
}
