// Stand-in for the game's own server (not rebuilt): the players' PvP arena records and their top list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>Records rank by arena wins; the earlier one first on a tie.</summary>
    public sealed class PvPArena
    {
        public const int DefaultSize = 30;
        public const int MaxSize = 100;

        sealed class Entry
        {
            public JsonObject record;
            public long order;
        }

        readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        long next;

        /// <summary>{id, nickname, countryCode, win} → {status, rank}: the record replaces the player's (id) last one.</summary>
        public JsonObject Store(JsonObject request)
        {
            string userId = Json.Str(request, "id");
            if (userId.Length == 0)
            {
                return Json.Rejected("the record has no id");
            }
            Entry entry;
            if (!entries.TryGetValue(userId, out entry))
            {
                entry = entries[userId] = new Entry { order = next++ };
            }
            entry.record = new JsonObject
            {
                ["id"] = userId,
                ["nickname"] = Json.Str(request, "nickname"),
                ["countryCode"] = Json.Str(request, "countryCode"),
                ["win"] = Json.Int(request, "win"),
            };

            JsonObject answer = Json.Ok();
            answer["rank"] = Ranked().FindIndex(e => e == entry) + 1;
            return answer;
        }

        /// <summary>{userId, size} → {status, records, rank}: the top records and the place of the asker's record (0 = none).</summary>
        public JsonObject ReadTop(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            int size = Json.Int(request, "size");
            if (size <= 0) size = DefaultSize;
            size = Math.Min(size, MaxSize);

            List<Entry> ranked = Ranked();
            var records = new JsonArray();
            foreach (Entry entry in ranked.Take(size))
            {
                records.Add(entry.record.DeepClone());
            }
            JsonObject answer = Json.Ok();
            answer["records"] = records;
            answer["rank"] = ranked.FindIndex(e => Json.Str(e.record, "id") == userId) + 1;
            return answer;
        }

        List<Entry> Ranked()
        {
            return entries.Values.OrderByDescending(e => Json.Long(e.record, "win")).ThenBy(e => e.order).ToList();
        }
    }
}
