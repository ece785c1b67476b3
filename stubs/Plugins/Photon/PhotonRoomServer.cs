// Replacement for Photon PUN Classic (Exit Games), not served by any registry: the Photon Cloud's part, the rooms.
// A room keeps its players (by actor number, the first one in is the master client), their custom properties and
// an inbox per player of what the room sent it: players that joined or left, changed properties, raised events.
// The client (PhotonNetwork) calls these operations and collects its inbox with Receive each frame.
// For now the rooms are kept in this process; a later issue moves them into stubs/GameServer so that two running
// copies of the game can meet (each operation then becomes a request, Receive a poll).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

public static class PhotonRoomServer
{
    public const short ErrorGameFull = 32765;
    public const short ErrorGameDoesNotExist = 32758;

    public enum MessageKind
    {
        PlayerJoined,
        PlayerLeft,
        PlayerPropertiesChanged,
        Event
    }

    /// <summary>What the room sent one of its players.</summary>
    public class Message
    {
        public MessageKind kind;
        /// <summary>The player that joined, left or changed its properties, or that raised the event.</summary>
        public int actorNr;
        /// <summary>A joined player's properties, or the properties that changed.</summary>
        public Hashtable properties;
        /// <summary>The master client, after a player left.</summary>
        public int masterActorNr;
        public byte eventCode;
        public object content;
    }

    /// <summary>The answer to a join: the actor number given, the master client and every player's properties,
    /// or the error why the room refused.</summary>
    public class JoinResult
    {
        public bool joined;
        public short errorCode;
        public string errorMessage;
        public int actorNr;
        public int masterActorNr;
        public int maxPlayers;
        public Dictionary<int, Hashtable> players;
    }

    class ServerRoom
    {
        public int maxPlayers;
        public int nextActorNr = 1;
        public int masterActorNr;
        public readonly SortedDictionary<int, ServerPlayer> players = new SortedDictionary<int, ServerPlayer>();
    }

    class ServerPlayer
    {
        public Hashtable properties;
        public readonly Queue<Message> inbox = new Queue<Message>();
    }

    static readonly Dictionary<string, ServerRoom> rooms = new Dictionary<string, ServerRoom>();

    /// <summary>Joins the room of that name, made with maxPlayers (0: no limit) when there is none.</summary>
    public static JoinResult JoinOrCreateRoom(string roomName, int maxPlayers, Hashtable playerProperties)
    {
        if (!rooms.TryGetValue(roomName, out ServerRoom room))
        {
            room = new ServerRoom { maxPlayers = maxPlayers };
            rooms[roomName] = room;
        }
        else if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)
        {
            return new JoinResult { errorCode = ErrorGameFull, errorMessage = "Game full" };
        }

        return Enter(room, playerProperties);
    }

    /// <summary>Joins the room of that name, which must be there.</summary>
    public static JoinResult JoinRoom(string roomName, Hashtable playerProperties)
    {
        if (!rooms.TryGetValue(roomName, out ServerRoom room))
        {
            return new JoinResult { errorCode = ErrorGameDoesNotExist, errorMessage = "Game does not exist" };
        }
        if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)
        {
            return new JoinResult { errorCode = ErrorGameFull, errorMessage = "Game full" };
        }
        return Enter(room, playerProperties);
    }

    static JoinResult Enter(ServerRoom room, Hashtable playerProperties)
    {
        int actorNr = room.nextActorNr++;
        if (room.players.Count == 0)
        {
            room.masterActorNr = actorNr;
        }
        Send(room, room.players.Keys, new Message { kind = MessageKind.PlayerJoined, actorNr = actorNr, properties = PhotonPlayer.Copy(playerProperties) });
        room.players[actorNr] = new ServerPlayer { properties = PhotonPlayer.Copy(playerProperties) };

        return new JoinResult
        {
            joined = true,
            actorNr = actorNr,
            masterActorNr = room.masterActorNr,
            maxPlayers = room.maxPlayers,
            players = room.players.ToDictionary(p => p.Key, p => PhotonPlayer.Copy(p.Value.properties))
        };
    }

    /// <summary>Takes the player out; the room goes when the last one leaves, and the next in becomes the master client
    /// when the master client leaves.</summary>
    public static void LeaveRoom(string roomName, int actorNr)
    {
        if (!rooms.TryGetValue(roomName, out ServerRoom room) || !room.players.Remove(actorNr))
        {
            return;
        }
        if (room.players.Count == 0)
        {
            rooms.Remove(roomName);
            return;
        }
        if (room.masterActorNr == actorNr)
        {
            room.masterActorNr = room.players.Keys.First();
        }
        Send(room, room.players.Keys, new Message { kind = MessageKind.PlayerLeft, actorNr = actorNr, masterActorNr = room.masterActorNr });
    }

    /// <summary>Merges the properties into the player's (a null value removes the key) and tells every player in the room.</summary>
    public static void SetPlayerProperties(string roomName, int actorNr, Hashtable properties)
    {
        if (!rooms.TryGetValue(roomName, out ServerRoom room) || !room.players.TryGetValue(actorNr, out ServerPlayer player))
        {
            return;
        }
        PhotonPlayer.Merge(player.properties, properties);
        Send(room, room.players.Keys, new Message { kind = MessageKind.PlayerPropertiesChanged, actorNr = actorNr, properties = properties });
    }

    /// <summary>Sends an event from the player to the receivers in its room.</summary>
    public static void RaiseEvent(string roomName, int actorNr, byte eventCode, object content, ReceiverGroup receivers)
    {
        if (!rooms.TryGetValue(roomName, out ServerRoom room) || !room.players.ContainsKey(actorNr))
        {
            return;
        }
        IEnumerable<int> targets;
        switch (receivers)
        {
            case ReceiverGroup.All:
                targets = room.players.Keys;
                break;
            case ReceiverGroup.MasterClient:
                targets = new[] { room.masterActorNr };
                break;
            default:
                targets = room.players.Keys.Where(nr => nr != actorNr);
                break;
        }
        Send(room, targets, new Message { kind = MessageKind.Event, actorNr = actorNr, eventCode = eventCode, content = content });
    }

    /// <summary>What the room sent the player since it last asked, in order.</summary>
    public static List<Message> Receive(string roomName, int actorNr)
    {
        List<Message> messages = new List<Message>();
        if (rooms.TryGetValue(roomName, out ServerRoom room) && room.players.TryGetValue(actorNr, out ServerPlayer player))
        {
            while (player.inbox.Count > 0)
            {
                messages.Add(player.inbox.Dequeue());
            }
        }
        return messages;
    }

    static void Send(ServerRoom room, IEnumerable<int> actorNrs, Message message)
    {
        foreach (int nr in actorNrs.ToList())
        {
            if (room.players.TryGetValue(nr, out ServerPlayer player))
            {
                player.inbox.Enqueue(message);
            }
        }
    }
}
