// Replacement for Photon PUN Classic (Exit Games), not served by any registry: called members only. The room the
// client is in, as the room server last told it, and the options and targets its operations take.
using System.Collections.Generic;
using System.Linq;

public class Room
{
    internal readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
    internal int masterClientId;

    internal Room(string name, int maxPlayers)
    {
        Name = name;
        MaxPlayers = maxPlayers;
    }

    public string Name { get; }

    /// <summary>How many players the room takes; 0 for no limit.</summary>
    public int MaxPlayers { get; }

    public int PlayerCount => players.Count;

    /// <summary>The players, by actor number (the order they joined in).</summary>
    internal PhotonPlayer[] Players => players.Values.ToArray();
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();

    public ReceiverGroup Receivers;
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

/// <summary>The app's Photon settings (PUN reads them from its PhotonServerSettings asset): set by the host; empty until then.</summary>
public class ServerSettings
{
    public string AppID = "";
    public string ChatAppID = "";
}
