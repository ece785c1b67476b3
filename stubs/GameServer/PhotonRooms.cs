// Stand-in for the Photon Cloud's rooms (Photon PUN's game server), kept in the game server stand-in so that running
// copies of the game meet: a room keeps its players (by actor number, the first one in is the master client), their
// custom properties and an inbox per player of what the room sent it: players that joined or left, changed
// properties, raised events. The Photon stand-in (PhotonRoomServer) sends these operations and polls its inbox.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class PhotonRooms
    {
        public const int ErrorGameFull = 32765;
        public const int ErrorGameDoesNotExist = 32758;

        sealed class Room
        {
            public int maxPlayers;
            public int nextActorNr = 1;
            public int masterActorNr;
            public readonly SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
        }

        sealed class Player
        {
            public JsonObject properties;
            public readonly Queue<JsonObject> inbox = new Queue<JsonObject>();
        }

        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        /// <summary>{room, maxPlayers, properties} → {status, joined, errorCode, errorMessage, actorNr, masterActorNr,
        /// maxPlayers, players: {actorNr: properties}}: joins the room, made with maxPlayers (0: no limit) when there is none.</summary>
        public JsonObject JoinOrCreate(JsonObject request)
        {
            string name = Json.Str(request, "room");
            if (!rooms.TryGetValue(name, out Room room))
            {
                room = rooms[name] = new Room { maxPlayers = Json.Int(request, "maxPlayers") };
            }
            return Enter(room, request);
        }

        /// <summary>{room, properties} → as JoinOrCreate: joins the room of that name, which must be there.</summary>
        public JsonObject Join(JsonObject request)
        {
            if (!rooms.TryGetValue(Json.Str(request, "room"), out Room room))
            {
                return Refused(ErrorGameDoesNotExist, "Game does not exist");
            }
            return Enter(room, request);
        }

        static JsonObject Refused(int code, string message)
        {
            JsonObject answer = Json.Ok();
            answer["joined"] = false;
            answer["errorCode"] = code;
            answer["errorMessage"] = message;
            return answer;
        }

        static JsonObject Enter(Room room, JsonObject request)
        {
            if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)
            {
                return Refused(ErrorGameFull, "Game full");
            }
            JsonObject properties = request["properties"] as JsonObject ?? new JsonObject();
            int actorNr = room.nextActorNr++;
            if (room.players.Count == 0)
            {
                room.masterActorNr = actorNr;
            }
            Send(room, room.players.Keys, new JsonObject { ["kind"] = "PlayerJoined", ["actorNr"] = actorNr, ["properties"] = properties.DeepClone() });
            room.players[actorNr] = new Player { properties = (JsonObject)properties.DeepClone() };

            var players = new JsonObject();
            foreach (KeyValuePair<int, Player> player in room.players)
            {
                players[player.Key.ToString()] = player.Value.properties.DeepClone();
            }
            JsonObject answer = Json.Ok();
            answer["joined"] = true;
            answer["actorNr"] = actorNr;
            answer["masterActorNr"] = room.masterActorNr;
            answer["maxPlayers"] = room.maxPlayers;
            answer["players"] = players;
            return answer;
        }

        /// <summary>{room, actorNr} → {status}: takes the player out; the room goes when the last one leaves, and the next in
        /// becomes the master client when the master client leaves.</summary>
        public JsonObject Leave(JsonObject request)
        {
            string name = Json.Str(request, "room");
            int actorNr = Json.Int(request, "actorNr");
            if (rooms.TryGetValue(name, out Room room) && room.players.Remove(actorNr))
            {
                if (room.players.Count == 0)
                {
                    rooms.Remove(name);
                }
                else
                {
                    if (room.masterActorNr == actorNr)
                    {
                        room.masterActorNr = room.players.Keys.First();
                    }
                    Send(room, room.players.Keys, new JsonObject { ["kind"] = "PlayerLeft", ["actorNr"] = actorNr, ["masterActorNr"] = room.masterActorNr });
                }
            }
            return Json.Ok();
        }

        /// <summary>{room, actorNr, properties} → {status}: merges the properties into the player's (a null value removes
        /// the key) and tells every player in the room.</summary>
        public JsonObject SetProperties(JsonObject request)
        {
            JsonObject changes = request["properties"] as JsonObject ?? new JsonObject();
            if (rooms.TryGetValue(Json.Str(request, "room"), out Room room) && room.players.TryGetValue(Json.Int(request, "actorNr"), out Player player))
            {
                foreach (KeyValuePair<string, JsonNode> change in changes)
                {
                    player.properties.Remove(change.Key);
                    if (change.Value != null)
                    {
                        player.properties[change.Key] = change.Value.DeepClone();
                    }
                }
                Send(room, room.players.Keys, new JsonObject { ["kind"] = "PlayerPropertiesChanged", ["actorNr"] = Json.Int(request, "actorNr"), ["properties"] = changes.DeepClone() });
            }
            return Json.Ok();
        }

        /// <summary>{room, actorNr, eventCode, content, receivers: All|MasterClient|Others} → {status}: sends an event from
        /// the player to the receivers in its room.</summary>
        public JsonObject RaiseEvent(JsonObject request)
        {
            int actorNr = Json.Int(request, "actorNr");
            if (rooms.TryGetValue(Json.Str(request, "room"), out Room room) && room.players.ContainsKey(actorNr))
            {
                IEnumerable<int> targets;
                switch (Json.Str(request, "receivers"))
                {
                    case "All":
                        targets = room.players.Keys;
                        break;
                    case "MasterClient":
                        targets = new[] { room.masterActorNr };
                        break;
                    default:
                        targets = room.players.Keys.Where(nr => nr != actorNr);
                        break;
                }
                JsonNode content = request["content"];
                Send(room, targets, new JsonObject { ["kind"] = "Event", ["actorNr"] = actorNr, ["eventCode"] = Json.Int(request, "eventCode"), ["content"] = content == null ? null : content.DeepClone() });
            }
            return Json.Ok();
        }

        /// <summary>{room, actorNr} → {status, messages}: what the room sent the player since it last asked, in order.</summary>
        public JsonObject Receive(JsonObject request)
        {
            var messages = new JsonArray();
            if (rooms.TryGetValue(Json.Str(request, "room"), out Room room) && room.players.TryGetValue(Json.Int(request, "actorNr"), out Player player))
            {
                while (player.inbox.Count > 0)
                {
                    messages.Add(player.inbox.Dequeue());
                }
            }
            JsonObject answer = Json.Ok();
            answer["messages"] = messages;
            return answer;
        }

        static void Send(Room room, IEnumerable<int> actorNrs, JsonObject message)
        {
            foreach (int nr in actorNrs.ToList())
            {
                if (room.players.TryGetValue(nr, out Player player))
                {
                    player.inbox.Enqueue((JsonObject)message.DeepClone());
                }
            }
        }
    }
}
