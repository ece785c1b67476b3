// Stand-in for the game's own server (not rebuilt): the tournaments (the day's config and rank rewards, kept in Firebase by the
// game), each tournament's players, prize pool and results, and the all-time tournament ranking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Each day (the date of Clock) runs NumTour tournaments: the first starts at StartTime, each is played for PlayMinutes,
    /// then gives out its rewards for RewardMinutes, and the next starts when it ends. A tournament is kept per league, date
    /// and start time: the players who joined it while it was played, its prize pool (the entry fees paid) and each player's
    /// best result; results rank by wave (more first), then match time (shorter first), then the earlier. A tournament's
    /// ranking lists the ranks that win a reward (one per RankRewards entry). The all-time ranking keeps each player's total
    /// score; it ranks by score, then the earlier.
    /// </summary>
    public sealed class Tournaments
    {
        // The reward kinds of a rank, numbered as the game reads them (AbiClientLib.Data.RewardType).
        public const int PercentGold = 0, NormalChest = 1, EpicChest = 2, Crystal = 3, Score = 4;

        public const int TopAllSize = 50;

        /// <summary>A rank's prizes: its percent of the prize pool, a number of chests (or crystals) of a kind, and ranking score.</summary>
        public sealed class RankReward
        {
            public float percent;
            public int chestType;
            public int chests;
            public int score;
        }

        /// <summary>The server's time; the day's tournaments and the clock the game syncs to follow it.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        public int NumTour { get; set; } = 24;
        public string StartTime { get; set; } = "00:00";
        public int PlayMinutes { get; set; } = 50;
        public int RewardMinutes { get; set; } = 10;
        /// <summary>The entry fee, in the prize currency.</summary>
        public int EntryFee { get; set; } = 1000;
        /// <summary>"Gold" or "Crystal".</summary>
        public string BonusType { get; set; } = "Gold";
        /// <summary>The campaign level a player needs to join.</summary>
        public int Level { get; set; } = 11;

        public List<RankReward> RankRewards { get; } = new List<RankReward>
        {
            new RankReward { percent = 30, chestType = EpicChest, chests = 3, score = 100 },
            new RankReward { percent = 20, chestType = EpicChest, chests = 2, score = 80 },
            new RankReward { percent = 15, chestType = EpicChest, chests = 1, score = 60 },
            new RankReward { percent = 10, chestType = NormalChest, chests = 3, score = 50 },
            new RankReward { percent = 8, chestType = NormalChest, chests = 2, score = 40 },
            new RankReward { percent = 6, chestType = NormalChest, chests = 1, score = 30 },
            new RankReward { percent = 4, chestType = NormalChest, chests = 1, score = 25 },
            new RankReward { percent = 3, chestType = NormalChest, chests = 1, score = 20 },
            new RankReward { percent = 2, chestType = NormalChest, chests = 1, score = 15 },
            new RankReward { percent = 2, chestType = NormalChest, chests = 1, score = 10 },
        };

        sealed class Result
        {
            public string id;
            public string nickname;
            public int wave;
            public string maTime;
            public long order;
        }

        sealed class Tournament
        {
            public readonly HashSet<string> players = new HashSet<string>();
            public int pool;
            public readonly Dictionary<string, Result> results = new Dictionary<string, Result>();
        }

        sealed class TopUser
        {
            public JsonObject user;
            public long order;
        }

        readonly Dictionary<string, Tournament> tournaments = new Dictionary<string, Tournament>();
        readonly Dictionary<string, TopUser> topAll = new Dictionary<string, TopUser>();
        long next;

        /// <summary>{league} → {status, serverTime, config: {date, numTour, req, bonusType, level, startTime, playMinutes, rewardMinutes}, rewards: [{rewards: [{rewardType, amount}]}]}: today's tournaments and each rank's prizes.</summary>
        public JsonObject ReadConfig(JsonObject request)
        {
            DateTime now = Clock();
            var rewards = new JsonArray();
            foreach (RankReward rank in RankRewards)
            {
                rewards.Add(new JsonObject
                {
                    ["rewards"] = new JsonArray
                    {
                        Prize(PercentGold, rank.percent),
                        Prize(rank.chestType, rank.chests),
                        Prize(Score, rank.score),
                    },
                });
            }
            JsonObject answer = Json.Ok();
            answer["serverTime"] = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            answer["config"] = new JsonObject
            {
                ["date"] = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["numTour"] = NumTour,
                ["req"] = EntryFee,
                ["bonusType"] = BonusType,
                ["level"] = Level,
                ["startTime"] = StartTime,
                ["playMinutes"] = PlayMinutes,
                ["rewardMinutes"] = RewardMinutes,
            };
            answer["rewards"] = rewards;
            return answer;
        }

        static JsonObject Prize(int type, float amount)
        {
            return new JsonObject { ["rewardType"] = type, ["amount"] = amount };
        }

        /// <summary>{league, date, start} → {status, detail: {rewards, players, playerInfos: [{id, nickname, wave, maTime}]}}: the tournament's prize pool, players and ranking.</summary>
        public JsonObject ReadDetail(JsonObject request)
        {
            Tournament tournament = Find(request);
            JsonObject answer = Json.Ok();
            answer["detail"] = new JsonObject
            {
                ["rewards"] = tournament == null ? 0 : tournament.pool,
                ["players"] = tournament == null ? 0 : tournament.players.Count,
                ["playerInfos"] = Ranking(tournament),
            };
            return answer;
        }

        /// <summary>{id, nickname, league, date, start, req} → {status}: the player joins the tournament, paying req into its prize pool, while it is played.</summary>
        public JsonObject Play(JsonObject request)
        {
            string id = Json.Str(request, "id");
            if (id.Length == 0)
            {
                return Json.Rejected("the player has no id");
            }
            if (!IsPlayed(Json.Str(request, "date"), Json.Str(request, "start")))
            {
                return Json.Rejected("the tournament is not being played");
            }
            string key = Key(request);
            Tournament tournament;
            if (!tournaments.TryGetValue(key, out tournament))
            {
                tournament = tournaments[key] = new Tournament();
            }
            tournament.players.Add(id);
            tournament.pool += Math.Max(0, Json.Int(request, "req"));
            return Json.Ok();
        }

        /// <summary>{league, date, start, userScore: {id, nickname, wave, maTime}} → {status, rewards, players, records}: keeps the result if it is the player's best in the tournament they joined, and answers the tournament's ranking.</summary>
        public JsonObject UpdateTop(JsonObject request)
        {
            JsonObject score = request["userScore"] as JsonObject;
            string id = score == null ? string.Empty : Json.Str(score, "id");
            Tournament tournament = Find(request);
            if (tournament == null || !tournament.players.Contains(id))
            {
                return Json.Rejected("the player has not joined the tournament");
            }
            var result = new Result
            {
                id = id,
                nickname = Json.Str(score, "nickname"),
                wave = Json.Int(score, "wave"),
                maTime = Json.Str(score, "maTime"),
            };
            Result best;
            if (!tournament.results.TryGetValue(id, out best) || Better(result, best))
            {
                result.order = next++;
                tournament.results[id] = result;
            }
            JsonObject answer = Json.Ok();
            answer["rewards"] = tournament.pool;
            answer["players"] = tournament.players.Count;
            answer["records"] = Ranking(tournament);
            return answer;
        }

        /// <summary>{id} → {status, users: [{id, nickname, userId, countryCode, score}], rank}: the all-time ranking's top and the asker's place (0 = not on it).</summary>
        public JsonObject ReadTopAll(JsonObject request)
        {
            return TopAllAnswer(Json.Str(request, "id"));
        }

        /// <summary>{user: {id, nickname, userId, countryCode, score}} → {status, minScore, users, rank}: the player's total score replaces their last one.</summary>
        public JsonObject UpdateTopAll(JsonObject request)
        {
            JsonObject user = request["user"] as JsonObject;
            string id = user == null ? string.Empty : Json.Str(user, "id");
            if (id.Length == 0)
            {
                return Json.Rejected("the player has no id");
            }
            TopUser top;
            if (!topAll.TryGetValue(id, out top))
            {
                top = topAll[id] = new TopUser { order = next++ };
            }
            top.user = new JsonObject
            {
                ["id"] = id,
                ["nickname"] = Json.Str(user, "nickname"),
                ["userId"] = Json.Str(user, "userId"),
                ["countryCode"] = Json.Str(user, "countryCode"),
                ["score"] = Json.Int(user, "score"),
            };
            JsonObject answer = TopAllAnswer(id);
            List<TopUser> ranked = RankedTopAll();
            answer["minScore"] = ranked.Count < TopAllSize ? 0 : Json.Int(ranked[TopAllSize - 1].user, "score");
            return answer;
        }

        JsonObject TopAllAnswer(string id)
        {
            List<TopUser> ranked = RankedTopAll();
            var users = new JsonArray();
            foreach (TopUser top in ranked.Take(TopAllSize))
            {
                users.Add(top.user.DeepClone());
            }
            JsonObject answer = Json.Ok();
            answer["users"] = users;
            answer["rank"] = ranked.FindIndex(t => Json.Str(t.user, "id") == id) + 1;
            return answer;
        }

        List<TopUser> RankedTopAll()
        {
            return topAll.Values.OrderByDescending(t => Json.Int(t.user, "score")).ThenBy(t => t.order).ToList();
        }

        JsonArray Ranking(Tournament tournament)
        {
            var list = new JsonArray();
            if (tournament == null) return list;
            IEnumerable<Result> ranked = tournament.results.Values
                .OrderByDescending(r => r.wave).ThenBy(r => Seconds(r.maTime)).ThenBy(r => r.order)
                .Take(RankRewards.Count);
            foreach (Result r in ranked)
            {
                list.Add(new JsonObject { ["id"] = r.id, ["nickname"] = r.nickname, ["wave"] = r.wave, ["maTime"] = r.maTime });
            }
            return list;
        }

        static bool Better(Result a, Result b)
        {
            return a.wave > b.wave || (a.wave == b.wave && Seconds(a.maTime) < Seconds(b.maTime));
        }

        // A match time "mm:ss" in seconds.
        static int Seconds(string time)
        {
            string[] parts = (time ?? string.Empty).Split(':');
            int minutes, seconds;
            if (parts.Length != 2 || !int.TryParse(parts[0], out minutes) || !int.TryParse(parts[1], out seconds)) return int.MaxValue;
            return minutes * 60 + seconds;
        }

        // Whether the day's tournament of that date and start is being played by the clock (from its start to its rewards).
        bool IsPlayed(string date, string start)
        {
            DateTime day;
            if (!DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day)) return false;
            int first = Minutes(StartTime);
            int at = Minutes(start);
            int length = PlayMinutes + RewardMinutes;
            if (at < first || length <= 0 || (at - first) % length != 0 || (at - first) / length >= NumTour) return false;
            DateTime begin = day.AddMinutes(at);
            DateTime now = Clock();
            return now >= begin && now <= begin.AddMinutes(PlayMinutes);
        }

        static int Minutes(string time)
        {
            string[] parts = (time ?? string.Empty).Split(':');
            int hours, minutes;
            if (parts.Length < 2 || !int.TryParse(parts[0], out hours) || !int.TryParse(parts[1], out minutes)) return -1;
            return hours * 60 + minutes;
        }

        Tournament Find(JsonObject request)
        {
            Tournament tournament;
            return tournaments.TryGetValue(Key(request), out tournament) ? tournament : null;
        }

        static string Key(JsonObject request)
        {
            return Json.Int(request, "league") + "|" + Json.Str(request, "date") + "|" + Json.Str(request, "start");
        }
    }
}
