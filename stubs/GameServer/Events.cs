// Stand-in for the game's own server (not rebuilt): the event that runs, its window, and its players' coins and levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// One event at a time: before its start, on until its end, then its awards are given until the award end. Its
    /// players rank by event level, then coins, the earlier one first on a tie; once it has ended, a player's award is
    /// their place.
    /// </summary>
    public sealed class Events
    {
        public const int DefaultSize = 30;
        public const int MaxSize = 100;

        sealed class Entry
        {
            public string id, name, countryCode;
            public int coin, level;
            public long order;
        }

        readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        long next;

        public string Name { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public DateTime AwardEnd { get; private set; }

        /// <summary>By default an event is on: it started a day ago, ends in six days, and gives its awards two days more.</summary>
        public Events()
        {
            DateTime now = DateTime.UtcNow;
            Schedule("Carnival", now.AddDays(-1), now.AddDays(6), now.AddDays(8));
        }

        /// <summary>The event to run (UTC times); a new name starts with no players. An empty name: no event.</summary>
        public void Schedule(string name, DateTime start, DateTime end, DateTime awardEnd)
        {
            if (name != Name)
            {
                entries.Clear();
            }
            Name = name ?? string.Empty;
            Start = start;
            End = end;
            AwardEnd = awardEnd;
        }

        /// <summary>{userId} → {status, nameEvent, startIn, endIn, awardEndIn}: the event and its window in seconds from now; no name once its awards are over.</summary>
        public JsonObject Info(JsonObject request)
        {
            DateTime now = DateTime.UtcNow;
            JsonObject answer = Json.Ok();
            bool running = Name.Length > 0 && now < AwardEnd;
            answer["nameEvent"] = running ? Name : string.Empty;
            answer["startIn"] = running ? Seconds(Start - now) : 0;
            answer["endIn"] = running ? Seconds(End - now) : 0;
            answer["awardEndIn"] = running ? Seconds(AwardEnd - now) : 0;
            return answer;
        }

        /// <summary>{userId, name, countryCode, nameEvent, coin, level} → {status, rank}: while the event is on, the player's coins and level replace their last ones.</summary>
        public JsonObject Push(JsonObject request)
        {
            string id = Json.Str(request, "userId");
            if (id.Length == 0)
            {
                return Json.Rejected("the request names no player");
            }
            DateTime now = DateTime.UtcNow;
            if (Json.Str(request, "nameEvent") != Name || Name.Length == 0 || now < Start || now >= End)
            {
                return Json.Rejected("the event " + Json.Str(request, "nameEvent") + " is not on");
            }
            Entry entry;
            if (!entries.TryGetValue(id, out entry))
            {
                entry = entries[id] = new Entry { id = id, order = next++ };
            }
            entry.name = Json.Str(request, "name");
            entry.countryCode = Json.Str(request, "countryCode");
            entry.coin = Json.Int(request, "coin");
            entry.level = Json.Int(request, "level");

            JsonObject answer = Json.Ok();
            answer["rank"] = RankOf(id);
            return answer;
        }

        /// <summary>{userId, nameEvent, size} → {status, users, rank}: the event's top and the asker's place (0 = not on it).</summary>
        public JsonObject Top(JsonObject request)
        {
            int size = Json.Int(request, "size");
            if (size <= 0) size = DefaultSize;
            size = Math.Min(size, MaxSize);
            var users = new JsonArray();
            if (Json.Str(request, "nameEvent") == Name)
            {
                foreach (Entry entry in Ranked().Take(size))
                {
                    users.Add(new JsonObject
                    {
                        ["id"] = entry.id,
                        ["name"] = entry.name,
                        ["countryCode"] = entry.countryCode,
                        ["coin"] = entry.coin,
                        ["level"] = entry.level,
                    });
                }
            }
            JsonObject answer = Json.Ok();
            answer["users"] = users;
            answer["rank"] = Json.Str(request, "nameEvent") == Name ? RankOf(Json.Str(request, "userId")) : 0;
            return answer;
        }

        /// <summary>{userId, nameEvent} → {status, award}: once the event has ended and until its award end, the player's place; 0 otherwise.</summary>
        public JsonObject Award(JsonObject request)
        {
            DateTime now = DateTime.UtcNow;
            bool giving = Json.Str(request, "nameEvent") == Name && now >= End && now < AwardEnd;
            JsonObject answer = Json.Ok();
            answer["award"] = giving ? RankOf(Json.Str(request, "userId")) : 0;
            return answer;
        }

        List<Entry> Ranked()
        {
            return entries.Values.OrderByDescending(e => e.level).ThenByDescending(e => e.coin).ThenBy(e => e.order).ToList();
        }

        int RankOf(string id)
        {
            return Ranked().FindIndex(e => e.id == id) + 1;
        }

        static int Seconds(TimeSpan span)
        {
            return (int)Math.Round(span.TotalSeconds);
        }
    }
}
