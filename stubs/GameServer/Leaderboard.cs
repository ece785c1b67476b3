// Stand-in for the game's own server (not rebuilt): the players' leaderboard records (the game's User) and their countries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>Players rank by campaign level (c), then endless wave (b), then combat power (e); the earlier one first on a tie.</summary>
    public sealed class Leaderboard
    {
        public const int DefaultSize = 30;
        public const int MaxSize = 100;

        sealed class Entry
        {
            public JsonObject user;
            public string countryCode;
            public long order;
        }

        readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        long next;

        /// <summary>{countryCode, user: {k, n, b, c, e, f, g, h, listSpaceShip}} → {status, rank}: the record replaces the player's (k) last one.</summary>
        public JsonObject Update(JsonObject request)
        {
            JsonObject user = request["user"] as JsonObject;
            string id = user == null ? string.Empty : Json.Str(user, "k");
            if (id.Length == 0)
            {
                return Json.Rejected("the user has no id (k)");
            }
            Entry entry;
            if (!entries.TryGetValue(id, out entry))
            {
                entry = entries[id] = new Entry { order = next++ };
            }
            entry.user = (JsonObject)user.DeepClone();
            entry.countryCode = Json.Str(request, "countryCode");

            JsonObject answer = Json.Ok();
            answer["rank"] = RankOf(Ranked(string.Empty), id);
            return answer;
        }

        /// <summary>{userId, countryCode, size} → {status, users, rank}: the top of the world, or of the country when one is named, and the asker's place in it (0 = not on it).</summary>
        public JsonObject Read(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            string countryCode = Json.Str(request, "countryCode");
            int size = Json.Int(request, "size");
            if (size <= 0) size = DefaultSize;
            size = Math.Min(size, MaxSize);

            List<Entry> ranked = Ranked(countryCode);
            var users = new JsonArray();
            foreach (Entry entry in ranked.Take(size))
            {
                users.Add(entry.user.DeepClone());
            }
            JsonObject answer = Json.Ok();
            answer["users"] = users;
            answer["rank"] = RankOf(ranked, userId);
            return answer;
        }

        List<Entry> Ranked(string countryCode)
        {
            return entries.Values
                .Where(e => countryCode.Length == 0 || string.Equals(e.countryCode, countryCode, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(e => Json.Long(e.user, "c"))
                .ThenByDescending(e => Json.Long(e.user, "b"))
                .ThenByDescending(e => Json.Long(e.user, "e"))
                .ThenBy(e => e.order)
                .ToList();
        }

        static int RankOf(List<Entry> ranked, string id)
        {
            return ranked.FindIndex(e => Json.Str(e.user, "k") == id) + 1;
        }
    }
}
