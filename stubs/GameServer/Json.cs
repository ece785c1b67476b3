// Stand-in for the game's own server (not rebuilt): reading the fields of the game's JSON requests.
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>Fields as the game's JSON writer sends them: a missing or null field reads as empty, false or 0.</summary>
    static class Json
    {
        public static string Str(JsonObject o, string key)
        {
            JsonNode node = o[key];
            if (node == null) return string.Empty;
            var value = node as JsonValue;
            if (value != null && value.TryGetValue(out string text)) return text;
            return node.ToJsonString();
        }

        public static long Long(JsonObject o, string key)
        {
            var value = o[key] as JsonValue;
            if (value == null) return 0;
            if (value.TryGetValue(out string s)) return long.TryParse(s, out long parsed) ? parsed : 0;
            string number = value.ToJsonString();
            if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
            if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (long)d;
            return 0;
        }

        public static int Int(JsonObject o, string key)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Long(o, key)));
        }

        public static bool Bool(JsonObject o, string key)
        {
            var value = o[key] as JsonValue;
            if (value == null) return false;
            if (value.TryGetValue(out bool b)) return b;
            return Long(o, key) != 0;
        }

        public static JsonObject Ok()
        {
            return new JsonObject { ["status"] = 0 };
        }

        /// <summary>A request the server cannot keep (it names no player, channel...): status 1 and why.</summary>
        public static JsonObject Rejected(string why)
        {
            return new JsonObject { ["status"] = 1, ["error"] = why };
        }
    }
}
