// Stand-in for the game's own server (not rebuilt): the room filters that steer quick PvP matches, so that players
// meet others of the same mode, bet and strength, or flying the same random ship; and the check before a private match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A quick match's filter is the player's combat-power band within the mode; a random-ship player gets the owned ship
    /// most given out so far (a random one of them when none was), so that random-ship players meet.
    /// Players in Blocked may not play private matches.
    /// </summary>
    public sealed class PvPTraffic
    {
        /// <summary>Combat power per band, and the highest band.</summary>
        public const int BandSize = 100000;
        public const int MaxBand = 9;

        public HashSet<string> Blocked { get; } = new HashSet<string>();

        readonly Dictionary<int, int> givenShips = new Dictionary<int, int>();
        readonly Random random = new Random();

        /// <summary>{userId, cp, pvpType, bet, betType, maxPlayer, extra} → {status, roomIndex, msg, actionLink}: roomIndex is
        /// pvpType × 100 + the combat-power band.</summary>
        public JsonObject Balance(JsonObject request)
        {
            int band = Math.Min(Math.Max(Json.Int(request, "cp"), 0) / BandSize, MaxBand);
            JsonObject answer = Json.Ok();
            answer["roomIndex"] = Json.Int(request, "pvpType") * 100 + band;
            answer["msg"] = string.Empty;
            answer["actionLink"] = string.Empty;
            return answer;
        }

        /// <summary>{userId, ships} → {status, roomFilter, ship}: the ship (and filter, the same number) among the player's.</summary>
        public JsonObject RandomShip(JsonObject request)
        {
            var ships = new List<int>();
            if (request["ships"] is JsonArray list)
            {
                foreach (JsonNode node in list)
                {
                    if (node != null) ships.Add(node.GetValue<int>());
                }
            }
            if (ships.Count == 0)
            {
                return Json.Rejected("the player has no ship");
            }
            int ship = ships.OrderByDescending(s => givenShips.TryGetValue(s, out int n) ? n : 0).First();
            if (!givenShips.ContainsKey(ship))
            {
                ship = ships[random.Next(ships.Count)];
            }
            givenShips[ship] = (givenShips.TryGetValue(ship, out int given) ? given : 0) + 1;

            JsonObject answer = Json.Ok();
            answer["roomFilter"] = ship;
            answer["ship"] = ship;
            return answer;
        }

        /// <summary>{userId} → {status}: 0 when the player may play a private match, 1 when blocked.</summary>
        public JsonObject Validate(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            return Blocked.Contains(userId) ? Json.Rejected("the player may not play private matches") : Json.Ok();
        }
    }
}
