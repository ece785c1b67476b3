// Stand-in for the game's own server (not rebuilt): who is in each boss world.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class BossWorlds
    {
        readonly Dictionary<string, HashSet<string>> players = new Dictionary<string, HashSet<string>>();

        /// <summary>{userId, bossWorldId, isJoin} → {status, players}: the player joins (or leaves) the boss world; players counts who is in it.</summary>
        public JsonObject Join(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            string bossWorldId = Json.Str(request, "bossWorldId");
            if (userId.Length == 0 || bossWorldId.Length == 0)
            {
                return Json.Rejected("the request names no player or boss world");
            }
            HashSet<string> inWorld;
            if (!players.TryGetValue(bossWorldId, out inWorld))
            {
                inWorld = players[bossWorldId] = new HashSet<string>();
            }
            if (Json.Bool(request, "isJoin"))
            {
                inWorld.Add(userId);
            }
            else
            {
                inWorld.Remove(userId);
            }

            JsonObject answer = Json.Ok();
            answer["players"] = inWorld.Count;
            return answer;
        }

        public int PlayersIn(string bossWorldId)
        {
            HashSet<string> inWorld;
            return players.TryGetValue(bossWorldId, out inWorld) ? inWorld.Count : 0;
        }
    }
}
