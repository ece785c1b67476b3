// Stand-in for the game's own server (not rebuilt): the clans, their members, the requests to join them and the members' requests for aid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Every request names its player (userId); the answer's status is the game's ClanStt. A clan's creator is its leader;
    /// only the leader edits, grows or deletes it, sees and answers its join requests and removes members.
    /// </summary>
    public sealed class Clans
    {
        // The game's ClanStt.
        public const int AlreadyInClan = 100;
        public const int NotInClan = 101;
        public const int ClanNotFound = 102;
        public const int ClanNameExisted = 103;
        public const int NotLeader = 104;
        public const int MemberNotFound = 105;
        public const int LeaderCannotLeave = 106;
        public const int ClanFull = 107;
        public const int NotEnoughClanGold = 108;
        public const int AidNotReady = 109;
        public const int MaxClanSize = 110;
        public const int RequestNotFound = 111;

        /// <summary>A new clan's size; each growth adds ExpandStep places, up to MaxSize, for ExpandCostStep clan gold more than the last.</summary>
        public const int StartSize = 20;
        public const int ExpandStep = 5;
        public const int MaxSize = 50;
        public const int ExpandCostStep = 50000;

        /// <summary>The points a donation brings the member and the clan.</summary>
        public const int DonatePoint = 100;

        /// <summary>How long a member waits between two requests for aid, and between two answers to a clan mate's.</summary>
        public static readonly TimeSpan AskDelay = TimeSpan.FromHours(8);
        public static readonly TimeSpan AcceptDelay = TimeSpan.FromHours(1);

        sealed class Clan
        {
            public int id;
            public string name;
            public int avatar, avatarVip, joinFee, level, gold, point, size;
            // The clan PvP match it plays; none until the clan PvP requests start one.
            public string matchId = string.Empty;
            public readonly List<Member> members = new List<Member>();
            public Member Leader => members[0];
        }

        sealed class Member
        {
            public string userId, name;
            public int gold, point;
            public Clan clan;
            public DateTime lastAsk = DateTime.MinValue, lastAccept = DateTime.MinValue;
        }

        sealed class JoinRequest
        {
            public string id, userId, name;
            public Clan clan;
        }

        sealed class Aid
        {
            public string id;
            public Member asker;
            public Clan clan;
            public int type, received;
            public long time;
        }

        readonly ClanPoints points;
        readonly List<Clan> clans = new List<Clan>();
        readonly Dictionary<string, Member> members = new Dictionary<string, Member>();
        readonly List<JoinRequest> joinRequests = new List<JoinRequest>();
        readonly List<Aid> aids = new List<Aid>();
        readonly Random random = new Random();
        int nextClanId = 1;
        int nextRequestId = 1;

        /// <summary>Contributed points also go to ClanPoints, which keeps each player's total.</summary>
        public Clans(ClanPoints points)
        {
            this.points = points;
        }

        /// <summary>{userId, name, clan: {name, avatar, avatarVip, joinFee, level}} → {status}: the clan is kept, its creator its leader.</summary>
        public JsonObject Create(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            JsonObject info = request["clan"] as JsonObject;
            if (userId.Length == 0 || info == null || Json.Str(info, "name").Trim().Length == 0)
            {
                return Json.Rejected("a clan needs a player and a name");
            }
            if (members.ContainsKey(userId))
            {
                return Status(AlreadyInClan);
            }
            string name = Json.Str(info, "name").Trim();
            if (NameTaken(name, null))
            {
                return Status(ClanNameExisted);
            }
            var clan = new Clan { id = nextClanId++, name = name, size = StartSize };
            Describe(clan, info);
            clans.Add(clan);
            AddMember(clan, userId, Json.Str(request, "name"));
            return Json.Ok();
        }

        /// <summary>{userId} → {status, member, clan, leaderUserId, leaderName, clanRank, expandCost, clanPvPMatch}; 101 for a player in no clan.</summary>
        public JsonObject Read(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            Clan clan = member.clan;
            JsonObject answer = Json.Ok();
            answer["member"] = ToJson(member);
            answer["clan"] = ToJson(clan);
            answer["leaderUserId"] = clan.Leader.userId;
            answer["leaderName"] = clan.Leader.name;
            answer["clanRank"] = RankOf(clan);
            answer["expandCost"] = ExpandCost(clan);
            answer["clanPvPMatch"] = new JsonObject { ["matchId"] = clan.matchId };
            return answer;
        }

        /// <summary>{userId, clanId} → {status, clan, members, leaderUserId}: any clan, as anyone sees it.</summary>
        public JsonObject ReadFull(JsonObject request)
        {
            Clan clan = clans.FirstOrDefault(c => c.id == Json.Int(request, "clanId"));
            if (clan == null)
            {
                return Status(ClanNotFound);
            }
            JsonObject answer = Json.Ok();
            answer["clan"] = ToJson(clan);
            answer["members"] = new JsonArray(clan.members.Select(m => (JsonNode)ToJson(m)).ToArray());
            answer["leaderUserId"] = clan.Leader.userId;
            return answer;
        }

        /// <summary>{userId, name, clan: {name, avatar, avatarVip, joinFee, level}} → {status}: the leader changes the clan.</summary>
        public JsonObject Edit(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            JsonObject info = request["clan"] as JsonObject;
            if (info == null)
            {
                return Json.Rejected("the request holds no clan");
            }
            string name = Json.Str(info, "name").Trim();
            if (name.Length > 0 && NameTaken(name, leader.clan))
            {
                return Status(ClanNameExisted);
            }
            if (name.Length > 0)
            {
                leader.clan.name = name;
            }
            Describe(leader.clan, info);
            string leaderName = Json.Str(request, "name");
            if (leaderName.Length > 0)
            {
                leader.name = leaderName;
            }
            return Json.Ok();
        }

        /// <summary>{userId} → {status}: the leader pays the expand cost from the clan's gold for ExpandStep more places.</summary>
        public JsonObject Expand(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            Clan clan = leader.clan;
            if (clan.size >= MaxSize)
            {
                return Status(MaxClanSize);
            }
            int cost = ExpandCost(clan);
            if (clan.gold < cost)
            {
                return Status(NotEnoughClanGold);
            }
            clan.gold -= cost;
            clan.size = Math.Min(MaxSize, clan.size + ExpandStep);
            return Json.Ok();
        }

        /// <summary>{userId} → {status}: the leader ends the clan; its members, join requests and aid requests go with it.</summary>
        public JsonObject Delete(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            Clan clan = leader.clan;
            foreach (Member member in clan.members)
            {
                members.Remove(member.userId);
            }
            joinRequests.RemoveAll(r => r.clan == clan);
            aids.RemoveAll(a => a.clan == clan);
            clans.Remove(clan);
            return Json.Ok();
        }

        /// <summary>{userId} → {status}: a member leaves; the leader cannot (they delete the clan).</summary>
        public JsonObject Leave(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            if (member.clan.Leader == member)
            {
                return Status(LeaderCannotLeave);
            }
            RemoveMember(member);
            return Json.Ok();
        }

        /// <summary>{userId, kickUserId} → {status}: the leader removes another member of the clan.</summary>
        public JsonObject Kick(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            Member kicked;
            if (!members.TryGetValue(Json.Str(request, "kickUserId"), out kicked) || kicked.clan != leader.clan || kicked == leader)
            {
                return Status(MemberNotFound);
            }
            RemoveMember(kicked);
            return Json.Ok();
        }

        /// <summary>{userId, gold, level, size} → {status, clans}: up to size clans, in random order, that the player can join
        /// (join fee at most their gold, level at most theirs, a place free), their own left out.</summary>
        public JsonObject FetchRandom(JsonObject request)
        {
            Member member;
            members.TryGetValue(Json.Str(request, "userId"), out member);
            int gold = Json.Int(request, "gold");
            int level = Json.Int(request, "level");
            List<Clan> open = clans.Where(c => (member == null || c != member.clan) && c.joinFee <= gold && c.level <= level && c.members.Count < c.size)
                .OrderBy(c => random.Next()).Take(Math.Max(0, Json.Int(request, "size"))).ToList();
            JsonObject answer = Json.Ok();
            answer["clans"] = new JsonArray(open.Select(c => (JsonNode)ToJson(c)).ToArray());
            return answer;
        }

        /// <summary>{userId, name, clanId} → {status, reqId}: the player asks to join the clan; its leader answers.</summary>
        public JsonObject SendJoin(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            if (userId.Length == 0)
            {
                return Json.Rejected("the request names no player");
            }
            if (members.ContainsKey(userId))
            {
                return Status(AlreadyInClan);
            }
            Clan clan = clans.FirstOrDefault(c => c.id == Json.Int(request, "clanId"));
            if (clan == null)
            {
                return Status(ClanNotFound);
            }
            JoinRequest join = joinRequests.FirstOrDefault(r => r.userId == userId && r.clan == clan);
            if (join == null)
            {
                join = new JoinRequest { id = "join" + nextRequestId++, userId = userId, name = Json.Str(request, "name"), clan = clan };
                joinRequests.Add(join);
            }
            JsonObject answer = Json.Ok();
            answer["reqId"] = join.id;
            return answer;
        }

        /// <summary>{userId, reqId, accept} → {status}: the leader takes the player in (their other join requests end) or refuses them.</summary>
        public JsonObject ApproveJoin(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            JoinRequest join = joinRequests.FirstOrDefault(r => r.id == Json.Str(request, "reqId") && r.clan == leader.clan);
            if (join == null)
            {
                return Status(RequestNotFound);
            }
            if (!Json.Bool(request, "accept"))
            {
                joinRequests.Remove(join);
                return Json.Ok();
            }
            if (members.ContainsKey(join.userId))
            {
                joinRequests.Remove(join);
                return Status(AlreadyInClan);
            }
            if (leader.clan.members.Count >= leader.clan.size)
            {
                return Status(ClanFull);
            }
            AddMember(leader.clan, join.userId, join.name);
            return Json.Ok();
        }

        /// <summary>{userId, skip, limit} → {status, records}: the join requests waiting for the leader's clan.</summary>
        public JsonObject FetchJoin(JsonObject request)
        {
            Member leader;
            JsonObject refused = Leader(request, out leader);
            if (refused != null)
            {
                return refused;
            }
            return Records(joinRequests.Where(r => r.clan == leader.clan), request);
        }

        /// <summary>{userId, skip, limit} → {status, records}: the join requests the player sent and that wait.</summary>
        public JsonObject FetchSentJoin(JsonObject request)
        {
            string userId = Json.Str(request, "userId");
            return Records(joinRequests.Where(r => r.userId == userId), request);
        }

        /// <summary>{userId, gold} → {status, clan}: the gold goes to the clan and to the member's clan gold; both gain DonatePoint points.</summary>
        public JsonObject Donate(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            int gold = Json.Int(request, "gold");
            if (gold <= 0)
            {
                return Json.Rejected("a donation is more than 0 gold");
            }
            member.clan.gold += gold;
            member.gold += gold;
            member.point += DonatePoint;
            member.clan.point += DonatePoint;
            JsonObject answer = Json.Ok();
            answer["clan"] = ToJson(member.clan);
            return answer;
        }

        /// <summary>{userId, price} → {status}: the member spends that much of their clan gold.</summary>
        public JsonObject Consume(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            int price = Json.Int(request, "price");
            if (price <= 0)
            {
                return Json.Rejected("a price is more than 0 gold");
            }
            if (member.gold < price)
            {
                return Status(NotEnoughClanGold);
            }
            member.gold -= price;
            return Json.Ok();
        }

        /// <summary>{userId, point, supply} → {status, totalPoint}: a member's points also go to them and their clan in it.</summary>
        public JsonObject Contribute(JsonObject request)
        {
            Member member;
            if (members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                int point = Json.Int(request, "point");
                member.point += point;
                member.clan.point += point;
            }
            return points.Contribute(request);
        }

        /// <summary>{userId, type} → {status, aid, delay}: the member's request for aid is kept for the clan; the next waits AskDelay (delay, in seconds).</summary>
        public JsonObject AskAid(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            DateTime now = DateTime.UtcNow;
            if (now < member.lastAsk + AskDelay)
            {
                return Status(AidNotReady);
            }
            member.lastAsk = now;
            var aid = new Aid { id = "aid" + nextRequestId++, asker = member, clan = member.clan, type = Json.Int(request, "type"), time = new DateTimeOffset(now).ToUnixTimeSeconds() };
            aids.Add(aid);
            JsonObject answer = Json.Ok();
            answer["aid"] = ToJson(aid);
            answer["delay"] = (long)AskDelay.TotalSeconds;
            return answer;
        }

        /// <summary>{userId, aidId} → {status, aid}: a clan mate answers another member's request for aid; their next answer waits AcceptDelay.</summary>
        public JsonObject AcceptAid(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            Aid aid = aids.FirstOrDefault(a => a.id == Json.Str(request, "aidId") && a.clan == member.clan);
            if (aid == null)
            {
                return Status(RequestNotFound);
            }
            if (aid.asker == member)
            {
                return Json.Rejected("a member does not answer their own request");
            }
            DateTime now = DateTime.UtcNow;
            if (now < member.lastAccept + AcceptDelay)
            {
                return Status(AidNotReady);
            }
            member.lastAccept = now;
            aid.received++;
            JsonObject answer = Json.Ok();
            answer["aid"] = ToJson(aid);
            return answer;
        }

        /// <summary>{userId} → {status, delayAsk, delayAccept}: the seconds before the member may ask for aid, and answer a request, again.</summary>
        public JsonObject AidInfo(JsonObject request)
        {
            Member member;
            if (!members.TryGetValue(Json.Str(request, "userId"), out member))
            {
                return Status(NotInClan);
            }
            DateTime now = DateTime.UtcNow;
            JsonObject answer = Json.Ok();
            answer["delayAsk"] = SecondsUntil(member.lastAsk + AskDelay, now);
            answer["delayAccept"] = SecondsUntil(member.lastAccept + AcceptDelay, now);
            return answer;
        }

        /// <summary>The id of the player's clan, 0 if they are in none.</summary>
        public int ClanIdOf(string userId)
        {
            Member member;
            return members.TryGetValue(userId, out member) ? member.clan.id : 0;
        }

        /// <summary>The players in the clan, its leader first; empty if there is no such clan.</summary>
        public IList<string> MembersOf(int clanId)
        {
            Clan clan = clans.FirstOrDefault(c => c.id == clanId);
            return clan == null ? new List<string>() : clan.members.Select(m => m.userId).ToList();
        }

        /// <summary>The clan's name; null if there is no such clan.</summary>
        public string NameOf(int clanId)
        {
            Clan clan = clans.FirstOrDefault(c => c.id == clanId);
            return clan == null ? null : clan.name;
        }

        /// <summary>The clan PvP match the clan now plays, which Read answers.</summary>
        public void SetMatch(int clanId, string matchId)
        {
            Clan clan = clans.FirstOrDefault(c => c.id == clanId);
            if (clan != null)
            {
                clan.matchId = matchId;
            }
        }

        JsonObject Leader(JsonObject request, out Member leader)
        {
            if (!members.TryGetValue(Json.Str(request, "userId"), out leader))
            {
                return Status(NotInClan);
            }
            return leader.clan.Leader == leader ? null : Status(NotLeader);
        }

        void AddMember(Clan clan, string userId, string name)
        {
            var member = new Member { userId = userId, name = name, clan = clan };
            clan.members.Add(member);
            members[userId] = member;
            joinRequests.RemoveAll(r => r.userId == userId);
        }

        void RemoveMember(Member member)
        {
            member.clan.members.Remove(member);
            members.Remove(member.userId);
        }

        bool NameTaken(string name, Clan except)
        {
            return clans.Any(c => c != except && string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase));
        }

        static void Describe(Clan clan, JsonObject info)
        {
            clan.avatar = Json.Int(info, "avatar");
            clan.avatarVip = Json.Int(info, "avatarVip");
            clan.joinFee = Math.Max(0, Json.Int(info, "joinFee"));
            clan.level = Math.Max(0, Json.Int(info, "level"));
        }

        int RankOf(Clan clan)
        {
            return 1 + clans.Count(c => c.point > clan.point);
        }

        static int ExpandCost(Clan clan)
        {
            return ExpandCostStep * ((clan.size - StartSize) / ExpandStep + 1);
        }

        static long SecondsUntil(DateTime end, DateTime now)
        {
            return end > now ? (long)Math.Ceiling((end - now).TotalSeconds) : 0;
        }

        static JsonObject Records(IEnumerable<JoinRequest> requests, JsonObject request)
        {
            int skip = Math.Max(0, Json.Int(request, "skip"));
            int limit = Math.Max(0, Json.Int(request, "limit"));
            JsonObject answer = Json.Ok();
            answer["records"] = new JsonArray(requests.Skip(skip).Take(limit).Select(r => (JsonNode)new JsonObject
            {
                ["reqId"] = r.id,
                ["userId"] = r.userId,
                ["name"] = r.name,
                ["clanId"] = r.clan.id,
                ["clanName"] = r.clan.name,
            }).ToArray());
            return answer;
        }

        static JsonObject ToJson(Clan clan)
        {
            return new JsonObject
            {
                ["clanId"] = clan.id,
                ["name"] = clan.name,
                ["avatar"] = clan.avatar,
                ["avatarVip"] = clan.avatarVip,
                ["joinFee"] = clan.joinFee,
                ["level"] = clan.level,
                ["gold"] = clan.gold,
                ["point"] = clan.point,
                ["member"] = clan.members.Count,
                ["size"] = clan.size,
            };
        }

        static JsonObject ToJson(Member member)
        {
            return new JsonObject
            {
                ["userId"] = member.userId,
                ["name"] = member.name,
                ["gold"] = member.gold,
                ["point"] = member.point,
            };
        }

        static JsonObject ToJson(Aid aid)
        {
            return new JsonObject
            {
                ["aidId"] = aid.id,
                ["userId"] = aid.asker.userId,
                ["name"] = aid.asker.name,
                ["type"] = aid.type,
                ["received"] = aid.received,
                ["time"] = aid.time,
            };
        }

        static JsonObject Status(int status)
        {
            return new JsonObject { ["status"] = status };
        }
    }
}
