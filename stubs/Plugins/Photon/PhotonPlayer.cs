// Replacement for Photon PUN Classic (Exit Games), not served by any registry: called members only. A player in
// the room: its actor number and its custom properties, which the local player sends to the room's other players.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly bool IsLocal;

    internal PhotonPlayer(bool isLocal, int id, Hashtable properties)
    {
        IsLocal = isLocal;
        ID = id;
        CustomProperties = properties ?? new Hashtable();
    }

    /// <summary>The actor number the room gave the player; -1 outside a room.</summary>
    public int ID { get; internal set; }

    public Hashtable CustomProperties { get; internal set; }

    /// <summary>The player's name, which travels with its properties, as PUN's does.</summary>
    public string NickName
    {
        get => CustomProperties["NickName"] as string;
        set => SetCustomProperties(new Hashtable { { "NickName", value } });
    }

    /// <summary>The player's account id, which travels with its properties.</summary>
    public string UserId => CustomProperties["UserId"] as string;

    /// <summary>Merges the properties into the player's (a null value removes the key); in a room, the local player's
    /// go to the room, which tells every player with OnPhotonPlayerPropertiesChanged.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null)
        {
            return;
        }
        Merge(CustomProperties, propertiesToSet);
        if (IsLocal && PhotonNetwork.inRoom)
        {
            PhotonRoomServer.SetPlayerProperties(PhotonNetwork.room.Name, ID, Copy(propertiesToSet));
        }
    }

    internal static void Merge(Hashtable target, Hashtable changes)
    {
        foreach (var entry in changes)
        {
            if (entry.Value == null)
            {
                target.Remove(entry.Key);
            }
            else
            {
                target[entry.Key] = entry.Value;
            }
        }
    }

    internal static Hashtable Copy(Hashtable properties)
    {
        Hashtable copy = new Hashtable();
        if (properties != null)
        {
            foreach (var entry in properties)
            {
                copy[entry.Key] = entry.Value;
            }
        }
        return copy;
    }
}
