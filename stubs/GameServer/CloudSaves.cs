// Stand-in for the game's own server (not rebuilt): each player's cloud save.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A save is kept under the player's id, or, for a player with none yet, under the device that sent it; each device
    /// is remembered with the last save it sent, so that a fresh install on it (which knows no player id) gets it back.
    /// </summary>
    public sealed class CloudSaves
    {
        readonly Dictionary<string, JsonNode> saves = new Dictionary<string, JsonNode>();
        readonly Dictionary<string, int> counters = new Dictionary<string, int>();
        readonly Dictionary<string, string> lastSaveOfDevice = new Dictionary<string, string>();

        /// <summary>{userId, isAuto, data} → {status, syncCounter}: keeps the save, replacing the player's last one.</summary>
        public JsonObject Send(JsonObject request)
        {
            var data = request["data"] as JsonObject;
            string deviceId = data == null ? string.Empty : Json.Str(data, "deviceId");
            string owner = Owner(Json.Str(request, "userId"), deviceId);
            if (owner == null || data == null)
            {
                return Json.Rejected("the request names no player or holds no save");
            }
            saves[owner] = data.DeepClone();
            if (deviceId.Length > 0)
            {
                lastSaveOfDevice[deviceId] = owner;
            }
            int counter;
            counters.TryGetValue(owner, out counter);
            counters[owner] = ++counter;
            JsonObject answer = Json.Ok();
            answer["syncCounter"] = counter;
            return answer;
        }

        /// <summary>{userId, deviceId} → {status, syncCounter, data}: the player's save, or with no player id the last
        /// save the device sent; data is null when there is none.</summary>
        public JsonObject Read(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            string deviceId = Json.Str(request, "deviceId");
            string owner;
            if (userId.Length > 0 || !lastSaveOfDevice.TryGetValue(deviceId, out owner))
            {
                owner = Owner(userId, deviceId);
            }
            if (owner == null)
            {
                return Json.Rejected("the request names no player or device");
            }
            JsonNode save;
            int counter;
            saves.TryGetValue(owner, out save);
            counters.TryGetValue(owner, out counter);
            JsonObject answer = Json.Ok();
            answer["syncCounter"] = counter;
            answer["data"] = save == null ? null : save.DeepClone();
            return answer;
        }

        public JsonNode SaveOf(string userId)
        {
            JsonNode save;
            return saves.TryGetValue(userId, out save) ? save : null;
        }

        static string Owner(string userId, string deviceId)
        {
            if (userId.Length > 0) return userId;
            return deviceId.Length > 0 ? "device:" + deviceId : null;
        }
    }
}
