// Stand-in for the game's own server (not rebuilt): the clan points each player contributed.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class ClanPoints
    {
        /// <summary>As the game's ClanStt: 101 = not in a clan (a request without a player belongs to none).</summary>
        public const int NotInClan = 101;

        readonly Dictionary<string, int> totals = new Dictionary<string, int>();
        readonly Dictionary<string, Dictionary<int, int>> bySupply = new Dictionary<string, Dictionary<int, int>>();

        /// <summary>{userId, point, supply} → {status, totalPoint}: the point adds to the player's total and to that supply's.</summary>
        public JsonObject Contribute(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            if (userId.Length == 0)
            {
                return new JsonObject { ["status"] = NotInClan };
            }
            int point = Json.Int(request, "point");
            int supply = Json.Int(request, "supply");

            totals[userId] = TotalOf(userId) + point;
            Dictionary<int, int> supplies;
            if (!bySupply.TryGetValue(userId, out supplies))
            {
                supplies = bySupply[userId] = new Dictionary<int, int>();
            }
            int before;
            supplies.TryGetValue(supply, out before);
            supplies[supply] = before + point;

            JsonObject answer = Json.Ok();
            answer["totalPoint"] = totals[userId];
            return answer;
        }

        public int TotalOf(string userId)
        {
            int total;
            return totals.TryGetValue(userId, out total) ? total : 0;
        }

        /// <summary>The points the player gave from one supply (the game's ClanPointSupply as a number).</summary>
        public int PointsOf(string userId, int supply)
        {
            Dictionary<int, int> supplies;
            int points;
            return bySupply.TryGetValue(userId, out supplies) && supplies.TryGetValue(supply, out points) ? points : 0;
        }
    }
}
