// Replacement for Photon PUN Classic (Exit Games), not served by any registry: the Photon Cloud's part, the rooms.
// The rooms live in the game server stand-in (stubs/GameServer, PhotonRooms), at the GAME_SERVER_URL setting, so that
// running copies of the game meet: a room keeps its players (by actor number, the first one in is the master client),
// their custom properties and an inbox per player of what the room sent it: players that joined or left, changed
// properties, raised events. The client (PhotonNetwork) sends these operations and polls its inbox with Receive each
// frame. Property and event values travel as JSON: strings, whole numbers (int), other numbers (double) and booleans.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using ExitGames.Client.Photon;
using Newtonsoft.Json.Linq;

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

    const string DefaultServerUrl = "http://127.0.0.1:5080";
    static readonly HttpClient http = new HttpClient();

    /// <summary>Joins the room of that name, made with maxPlayers (0: no limit) when there is none.</summary>
    public static JoinResult JoinOrCreateRoom(string roomName, int maxPlayers, Hashtable playerProperties)
    {
        return ToJoinResult(Call("JoinOrCreateRoom", new JObject { ["room"] = roomName, ["maxPlayers"] = maxPlayers, ["properties"] = ToJson(playerProperties) }));
    }

    /// <summary>Joins the room of that name, which must be there.</summary>
    public static JoinResult JoinRoom(string roomName, Hashtable playerProperties)
    {
        return ToJoinResult(Call("JoinRoom", new JObject { ["room"] = roomName, ["properties"] = ToJson(playerProperties) }));
    }

    static JoinResult ToJoinResult(JObject answer)
    {
        if (answer == null || !(bool)answer["joined"])
        {
            return new JoinResult
            {
                errorCode = answer == null ? ErrorGameDoesNotExist : (short)(int)answer["errorCode"],
                errorMessage = answer == null ? "No server" : (string)answer["errorMessage"]
            };
        }
        return new JoinResult
        {
            joined = true,
            actorNr = (int)answer["actorNr"],
            masterActorNr = (int)answer["masterActorNr"],
            maxPlayers = (int)answer["maxPlayers"],
            players = ((JObject)answer["players"]).Properties().ToDictionary(p => int.Parse(p.Name), p => ToHashtable((JObject)p.Value))
        };
    }

    /// <summary>Takes the player out; the room goes when the last one leaves, and the next in becomes the master client
    /// when the master client leaves.</summary>
    public static void LeaveRoom(string roomName, int actorNr)
    {
        Call("LeaveRoom", new JObject { ["room"] = roomName, ["actorNr"] = actorNr });
    }

    /// <summary>Merges the properties into the player's (a null value removes the key) and tells every player in the room.</summary>
    public static void SetPlayerProperties(string roomName, int actorNr, Hashtable properties)
    {
        Call("SetPlayerProperties", new JObject { ["room"] = roomName, ["actorNr"] = actorNr, ["properties"] = ToJson(properties) });
    }

    /// <summary>Sends an event from the player to the receivers in its room.</summary>
    public static void RaiseEvent(string roomName, int actorNr, byte eventCode, object content, ReceiverGroup receivers)
    {
        Call("RaiseEvent", new JObject { ["room"] = roomName, ["actorNr"] = actorNr, ["eventCode"] = eventCode, ["content"] = ToJson(content), ["receivers"] = receivers.ToString() });
    }

    /// <summary>What the room sent the player since it last asked, in order.</summary>
    public static List<Message> Receive(string roomName, int actorNr)
    {
        JObject answer = Call("Receive", new JObject { ["room"] = roomName, ["actorNr"] = actorNr });
        List<Message> messages = new List<Message>();
        if (answer == null)
        {
            return messages;
        }
        foreach (JObject m in answer["messages"])
        {
            messages.Add(new Message
            {
                kind = (MessageKind)Enum.Parse(typeof(MessageKind), (string)m["kind"]),
                actorNr = (int)m["actorNr"],
                properties = m["properties"] is JObject properties ? ToHashtable(properties) : null,
                masterActorNr = m["masterActorNr"] != null ? (int)m["masterActorNr"] : 0,
                eventCode = m["eventCode"] != null ? (byte)(int)m["eventCode"] : (byte)0,
                content = FromJson(m["content"])
            });
        }
        return messages;
    }

    static JObject Call(string operation, JObject request)
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        url = (string.IsNullOrEmpty(url) ? DefaultServerUrl : url).TrimEnd('/') + "/photon/" + operation;
        try
        {
            HttpResponseMessage response = http.PostAsync(url, new StringContent(request.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json")).Result;
            JObject answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            return (int)answer["status"] == 0 ? answer : null;
        }
        catch (Exception e) when (e is HttpRequestException || e is AggregateException)
        {
            UnityEngine.Debug.LogError("Photon: no server at " + url + ": " + e.GetBaseException().Message);
            return null;
        }
    }

    static JToken ToJson(object value)
    {
        if (value is Hashtable table)
        {
            JObject o = new JObject();
            foreach (var entry in table)
            {
                o[entry.Key.ToString()] = ToJson(entry.Value);
            }
            return o;
        }
        return value == null ? JValue.CreateNull() : new JValue(value is Enum ? Convert.ToInt32(value) : value);
    }

    static Hashtable ToHashtable(JObject o)
    {
        Hashtable table = new Hashtable();
        foreach (JProperty p in o.Properties())
        {
            table[p.Name] = FromJson(p.Value);
        }
        return table;
    }

    static object FromJson(JToken token)
    {
        if (token == null || token.Type == JTokenType.Null)
        {
            return null;
        }
        if (token is JObject o)
        {
            return ToHashtable(o);
        }
        if (token.Type == JTokenType.Integer)
        {
            long l = (long)token;
            return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
        }
        return ((JValue)token).Value;
    }
}
