// Replacement for Photon PUN Classic (Exit Games), not served by any registry: called members only. The client: the
// connection (none while the device has no internet), the room it is in and its players, and the events it raises.
// Room operations go to PhotonRoomServer. Their outcome and what the room sends reach the scripts on the next
// frame, as PUN's do: its callbacks (OnJoinedRoom, OnPhotonPlayerConnected, ...) sent to every active
// MonoBehaviour, and events to OnEventCall.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();

    /// <summary>Called with each event a player in the room raised.</summary>
    public static EventCallback OnEventCall;

    static readonly Queue<Action> pending = new Queue<Action>();
    static PhotonHandler handler;

    public static bool connected { get; private set; }

    public static Room room { get; private set; }

    public static bool inRoom => room != null;

    public static PhotonPlayer player { get; } = new PhotonPlayer(true, -1, null);

    /// <summary>The room's players in the order they joined; outside a room, the local player only.</summary>
    public static PhotonPlayer[] playerList => room != null ? room.Players : new[] { player };

    public static bool isMasterClient => room != null && room.masterClientId == player.ID;

    /// <summary>Connects to the Photon Cloud: OnConnectedToMaster follows, or OnFailedToConnectToPhoton without internet.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected)
        {
            return false;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Post("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            return true;
        }
        connected = true;
        Post("OnConnectedToMaster");
        return true;
    }

    /// <summary>Leaves the room, if in one, and the Photon Cloud: OnLeftRoom and OnDisconnectedFromPhoton follow.</summary>
    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        LeaveRoom();
        connected = false;
        Post("OnDisconnectedFromPhoton");
    }

    /// <summary>Joins the room of that name, made with the options when there is none: OnJoinedRoom follows, or
    /// OnPhotonJoinRoomFailed (error code and message) when the room is full.</summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom)
        {
            return false;
        }
        return Enter(roomName, PhotonRoomServer.JoinOrCreateRoom(roomName, roomOptions != null ? roomOptions.MaxPlayers : 0, player.CustomProperties));
    }

    static bool Enter(string roomName, PhotonRoomServer.JoinResult result)
    {
        if (!result.joined)
        {
            Post("OnPhotonJoinRoomFailed", new object[] { result.errorCode, result.errorMessage });
            return true;
        }
        player.ID = result.actorNr;
        room = new Room(roomName, result.maxPlayers) { masterClientId = result.masterActorNr };
        foreach (KeyValuePair<int, Hashtable> other in result.players)
        {
            room.players[other.Key] = other.Key == player.ID ? player : new PhotonPlayer(false, other.Key, other.Value);
        }
        Post("OnJoinedRoom");
        return true;
    }

    /// <summary>Joins the room of that name: OnJoinedRoom follows, or OnPhotonJoinRoomFailed when there is no such room
    /// or it is full.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!connected || inRoom)
        {
            return false;
        }
        return Enter(roomName, PhotonRoomServer.JoinRoom(roomName, player.CustomProperties));
    }

    /// <summary>Leaves the room: OnLeftRoom follows.</summary>
    public static bool LeaveRoom()
    {
        if (!inRoom)
        {
            return false;
        }
        PhotonRoomServer.LeaveRoom(room.Name, player.ID);
        room = null;
        player.ID = -1;
        Post("OnLeftRoom");
        return true;
    }

    /// <summary>Sends an event to the room's players the options name (the others by default).</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
        {
            return false;
        }
        PhotonRoomServer.RaiseEvent(room.Name, player.ID, eventCode, eventContent, (options ?? RaiseEventOptions.Default).Receivers);
        return true;
    }

    /// <summary>Once a frame: runs the callbacks due, then hands on what the room sent.</summary>
    internal static void Service()
    {
        while (pending.Count > 0)
        {
            pending.Dequeue()();
        }
        if (!inRoom)
        {
            return;
        }
        foreach (PhotonRoomServer.Message message in PhotonRoomServer.Receive(room.Name, player.ID))
        {
            Dispatch(message);
            if (!inRoom)
            {
                break;
            }
        }
    }

    static void Dispatch(PhotonRoomServer.Message message)
    {
        switch (message.kind)
        {
            case PhotonRoomServer.MessageKind.PlayerJoined:
                PhotonPlayer joined = new PhotonPlayer(false, message.actorNr, message.properties);
                room.players[message.actorNr] = joined;
                SendMonoMessage("OnPhotonPlayerConnected", joined);
                break;
            case PhotonRoomServer.MessageKind.PlayerLeft:
                if (room.players.TryGetValue(message.actorNr, out PhotonPlayer left))
                {
                    room.players.Remove(message.actorNr);
                    room.masterClientId = message.masterActorNr;
                    SendMonoMessage("OnPhotonPlayerDisconnected", left);
                }
                break;
            case PhotonRoomServer.MessageKind.PlayerPropertiesChanged:
                if (room.players.TryGetValue(message.actorNr, out PhotonPlayer changed))
                {
                    PhotonPlayer.Merge(changed.CustomProperties, message.properties);
                    SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { changed, message.properties });
                }
                break;
            case PhotonRoomServer.MessageKind.Event:
                OnEventCall?.Invoke(message.eventCode, message.content, message.actorNr);
                break;
        }
    }

    static void Post(string callback, object argument = null)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Enqueue(() => SendMonoMessage(callback, argument));
    }

    /// <summary>Calls the method of that name, where there is one, on every active object's MonoBehaviours.</summary>
    static void SendMonoMessage(string methodName, object argument = null)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct().ToList())
        {
            go.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public enum DisconnectCause
{
    ExceptionOnConnect = 1023
}

/// <summary>The hidden object whose Update services the client each frame, as PUN's own PhotonMono does.</summary>
internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Service();
    }
}
