// Stand-in for the game's own server (not rebuilt): clan PvP: the challenges clans send each other, the matches their
// leaders accept, each member's turns in a match and the results of the match's games.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A clan's leader challenges another clan; the other clan's leader refuses, or accepts and the two clans' match
    /// starts: it lasts MatchTime, and each member has TurnsPerMatch turns, each game they begin taking one. A clan plays
    /// one match at a time. The answers' statuses are the game's ClanStt (Clans).
    /// </summary>
    public sealed class ClanPvP
    {
        public const int TurnsPerMatch = 5;
        public static readonly TimeSpan MatchTime = TimeSpan.FromDays(1);

        sealed class Challenge
        {
            public string id;
            public int clanId, opClanId;
        }

        sealed class Match
        {
            public string id;
            public int clanId, opClanId;
            public DateTime end;
            public readonly Dictionary<string, int> played = new Dictionary<string, int>();
            // Newest first.
            public readonly List<JsonObject> history = new List<JsonObject>();
        }

        readonly Clans clans;
        readonly List<Challenge> challenges = new List<Challenge>();
        readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
        readonly Dictionary<int, Match> lastMatch = new Dictionary<int, Match>();
        int nextId = 1;

        public ClanPvP(Clans clans)
        {
            this.clans = clans;
        }

        /// <summary>{userId, opClanId} → {status}: the leader challenges the other clan; a challenge already waiting stays.</summary>
        public JsonObject Send(JsonObject request)
        {
            int clanId;
            JsonObject refused = Leader(request, out clanId);
            if (refused != null)
            {
                return refused;
            }
            int opClanId = Json.Int(request, "opClanId");
            if (opClanId == clanId)
            {
                return Json.Rejected("a clan does not challenge itself");
            }
            if (clans.NameOf(opClanId) == null)
            {
                return Status(Clans.ClanNotFound);
            }
            if (!challenges.Any(c => c.clanId == clanId && c.opClanId == opClanId))
            {
                challenges.Add(new Challenge { id = "clanpvp" + nextId++, clanId = clanId, opClanId = opClanId });
            }
            return Json.Ok();
        }

        /// <summary>{userId, skip, limit} → {status, records}: the waiting challenges the player's clan sent.</summary>
        public JsonObject FetchSent(JsonObject request)
        {
            int clanId = clans.ClanIdOf(Json.Str(request, "userId"));
            return clanId == 0 ? Status(Clans.NotInClan) : Records(challenges.Where(c => c.clanId == clanId), request);
        }

        /// <summary>{userId, skip, limit} → {status, records}: the waiting challenges to the player's clan.</summary>
        public JsonObject FetchReceived(JsonObject request)
        {
            int clanId = clans.ClanIdOf(Json.Str(request, "userId"));
            return clanId == 0 ? Status(Clans.NotInClan) : Records(challenges.Where(c => c.opClanId == clanId), request);
        }

        /// <summary>{userId, reqId} → {status}: the leader withdraws a challenge their clan sent.</summary>
        public JsonObject Cancel(JsonObject request)
        {
            int clanId;
            JsonObject refused = Leader(request, out clanId);
            if (refused != null)
            {
                return refused;
            }
            Challenge challenge = challenges.FirstOrDefault(c => c.id == Json.Str(request, "reqId") && c.clanId == clanId);
            if (challenge == null)
            {
                return Status(Clans.RequestNotFound);
            }
            challenges.Remove(challenge);
            return Json.Ok();
        }

        /// <summary>{userId, reqId, accept} → {status}: the leader of the challenged clan refuses the challenge, or accepts
        /// it and the two clans' match starts (ReadClanInfo gives each clan its id).</summary>
        public JsonObject Approve(JsonObject request)
        {
            int clanId;
            JsonObject refused = Leader(request, out clanId);
            if (refused != null)
            {
                return refused;
            }
            Challenge challenge = challenges.FirstOrDefault(c => c.id == Json.Str(request, "reqId") && c.opClanId == clanId);
            if (challenge == null)
            {
                return Status(Clans.RequestNotFound);
            }
            if (!Json.Bool(request, "accept"))
            {
                challenges.Remove(challenge);
                return Json.Ok();
            }
            if (clans.NameOf(challenge.clanId) == null)
            {
                challenges.Remove(challenge);
                return Status(Clans.ClanNotFound);
            }
            if (Playing(challenge.clanId) != null || Playing(challenge.opClanId) != null)
            {
                return Json.Rejected("a clan plays one clan PvP match at a time");
            }
            challenges.Remove(challenge);
            var match = new Match { id = "match" + nextId++, clanId = challenge.clanId, opClanId = challenge.opClanId, end = DateTime.UtcNow + MatchTime };
            matches[match.id] = match;
            foreach (int id in new[] { match.clanId, match.opClanId })
            {
                lastMatch[id] = match;
                clans.SetMatch(id, match.id);
            }
            return Json.Ok();
        }

        /// <summary>{userId} → {status, remain}: the player's turns left in their clan's match; 0 when it plays none.</summary>
        public JsonObject ReadInfo(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            int clanId = clans.ClanIdOf(userId);
            if (clanId == 0)
            {
                return Status(Clans.NotInClan);
            }
            Match match = Playing(clanId);
            JsonObject answer = Json.Ok();
            answer["remain"] = match == null ? 0 : Math.Max(0, TurnsPerMatch - Played(match, userId));
            return answer;
        }

        /// <summary>{userId, matchId} → {status}: the player begins a game of their clan's match, which takes one of their turns.</summary>
        public JsonObject Begin(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            int clanId = clans.ClanIdOf(userId);
            if (clanId == 0)
            {
                return Status(Clans.NotInClan);
            }
            Match match = Playing(clanId);
            if (match == null || match.id != Json.Str(request, "matchId"))
            {
                return Json.Rejected("the clan plays no such match");
            }
            match.played[userId] = Played(match, userId) + 1;
            return Json.Ok();
        }

        /// <summary>{data: {matchId, clanId, userId, name, opClanId, opUserId, opName, isWin}} → {status}: a game's result,
        /// kept with its match.</summary>
        public JsonObject Store(JsonObject request)
        {
            JsonObject data = request["data"] as JsonObject;
            if (data == null)
            {
                return Json.Rejected("the request holds no result");
            }
            Match match;
            if (!matches.TryGetValue(Json.Str(data, "matchId"), out match) || !InMatch(match, Json.Int(data, "clanId")))
            {
                return Json.Rejected("no such match for the clan");
            }
            match.history.Insert(0, (JsonObject)data.DeepClone());
            return Json.Ok();
        }

        /// <summary>{matchId, clanId, skip, limit} → {status, records}: the results of the clan's match, newest first.</summary>
        public JsonObject ReadHistory(JsonObject request)
        {
            Match match;
            if (!matches.TryGetValue(Json.Str(request, "matchId"), out match) || !InMatch(match, Json.Int(request, "clanId")))
            {
                return Json.Rejected("no such match for the clan");
            }
            JsonObject answer = Json.Ok();
            answer["records"] = Page(match.history.Select(h => (JsonNode)h.DeepClone()), request);
            return answer;
        }

        Match Playing(int clanId)
        {
            Match match;
            return lastMatch.TryGetValue(clanId, out match) && DateTime.UtcNow < match.end ? match : null;
        }

        static bool InMatch(Match match, int clanId)
        {
            return match.clanId == clanId || match.opClanId == clanId;
        }

        static int Played(Match match, string userId)
        {
            int played;
            return match.played.TryGetValue(userId, out played) ? played : 0;
        }

        JsonObject Leader(JsonObject request, out int clanId)
        {
            string userId = Json.Str(request, "userId");
            clanId = clans.ClanIdOf(userId);
            if (clanId == 0)
            {
                return Status(Clans.NotInClan);
            }
            return clans.MembersOf(clanId)[0] == userId ? null : Status(Clans.NotLeader);
        }

        JsonObject Records(IEnumerable<Challenge> found, JsonObject request)
        {
            JsonObject answer = Json.Ok();
            answer["records"] = Page(found.Select(c => (JsonNode)new JsonObject
            {
                ["reqId"] = c.id,
                ["clanId"] = c.clanId,
                ["clanName"] = clans.NameOf(c.clanId) ?? string.Empty,
                ["opClanId"] = c.opClanId,
                ["opClanName"] = clans.NameOf(c.opClanId) ?? string.Empty,
            }), request);
            return answer;
        }

        static JsonArray Page(IEnumerable<JsonNode> items, JsonObject request)
        {
            int skip = Math.Max(0, Json.Int(request, "skip"));
            int limit = Math.Max(0, Json.Int(request, "limit"));
            return new JsonArray(items.Skip(skip).Take(limit).ToArray());
        }

        static JsonObject Status(int status)
        {
            return new JsonObject { ["status"] = status };
        }
    }
}
