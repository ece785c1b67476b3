// Stand-in for the game's own server (not rebuilt): each player's cloud save.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class CloudSaves
    {
        readonly Dictionary<string, JsonNode> saves = new Dictionary<string, JsonNode>();
        readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        /// <summary>{userId, isAuto, data} → {status, syncCounter}: keeps the save, replacing the player's last one.</summary>
        public JsonObject Send(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            if (userId.Length == 0 || request["data"] == null)
            {
                return Json.Rejected("the request names no player or holds no save");
            }
            saves[userId] = request["data"].DeepClone();
            int counter;
            counters.TryGetValue(userId, out counter);
            counters[userId] = ++counter;
            JsonObject answer = Json.Ok();
            answer["syncCounter"] = counter;
            return answer;
        }

        public JsonNode SaveOf(string userId)
        {
            JsonNode save;
            return saves.TryGetValue(userId, out save) ? save : null;
        }
    }
}
