// Stand-in for the game's own server (not rebuilt): the newest version of the game each platform has checked in with.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class VersionCheck
    {
        readonly Dictionary<string, string> newest = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>{version, platform} → {status, needUpdate, version, message}: a copy older than the newest one seen on its platform needs the update.</summary>
        public JsonObject Check(JsonObject request)
        {
            string version = Json.Str(request, "version");
            string platform = Json.Str(request, "platform");
            string latest;
            if (!newest.TryGetValue(platform, out latest) || Compare(version, latest) > 0)
            {
                latest = newest[platform] = version;
            }
            bool needUpdate = Compare(version, latest) < 0;

            JsonObject answer = Json.Ok();
            answer["needUpdate"] = needUpdate;
            answer["version"] = latest;
            answer["message"] = needUpdate ? "Version " + latest + " is out. Update the game to play it." : string.Empty;
            return answer;
        }

        static int Compare(string a, string b)
        {
            Version va, vb;
            if (Version.TryParse(a, out va) && Version.TryParse(b, out vb))
            {
                return va.CompareTo(vb);
            }
            return string.CompareOrdinal(a, b);
        }
    }
}
