// Stand-in for the game's own server (not rebuilt): the endless leaderboard, each player's best run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>Players rank by the highest wave they reached, then by the fewer seconds it took; the earlier one first on a tie.</summary>
    public sealed class EndlessTop
    {
        public const int DefaultSize = 10;
        public const int MaxSize = 100;

        sealed class Entry
        {
            public string id, name, countryCode;
            public int wave, second;
            public long order;
        }

        readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        long next;

        /// <summary>{userId, name, countryCode, wave, second, size} → {status, users}: a signed-in player's run is kept when it beats their best; the answer is the top, as UserEndless rows (id, name, hightWave, Second, idCountry).</summary>
        public JsonObject Push(JsonObject request)
        {
            string id = Json.Str(request, "userId");
            int wave = Json.Int(request, "wave");
            int second = Json.Int(request, "second");
            if (id.Length > 0 && wave > 0)
            {
                Entry entry;
                if (!entries.TryGetValue(id, out entry))
                {
                    entry = entries[id] = new Entry { id = id, order = next++ };
                }
                entry.name = Json.Str(request, "name");
                entry.countryCode = Json.Str(request, "countryCode");
                if (wave > entry.wave || (wave == entry.wave && second < entry.second))
                {
                    entry.wave = wave;
                    entry.second = second;
                }
            }

            int size = Json.Int(request, "size");
            if (size <= 0) size = DefaultSize;
            size = Math.Min(size, MaxSize);
            var users = new JsonArray();
            foreach (Entry entry in entries.Values.Where(e => e.wave > 0).OrderByDescending(e => e.wave).ThenBy(e => e.second).ThenBy(e => e.order).Take(size))
            {
                users.Add(new JsonObject
                {
                    ["id"] = entry.id,
                    ["name"] = entry.name,
                    ["hightWave"] = entry.wave,
                    ["Second"] = entry.second,
                    ["idCountry"] = entry.countryCode,
                });
            }
            JsonObject answer = Json.Ok();
            answer["users"] = users;
            return answer;
        }
    }
}
