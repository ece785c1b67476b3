using UnityEngine;

// A chat user: a 10-character id and the user's name. Its SenderID (id, then name) is the user's Photon Chat user id.
public class ChatUserData
{
    private const int ID_LENGTH = 10;

    public string id;
    public string name;
    public string fbId;
    public int status;

    // For JsonFx, which reads the saved friend list.
    public ChatUserData()
    {
    }

    public ChatUserData(string id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public string SenderID
    {
        get { return id + name; }
    }

    // This player, named name: the id is the device's id, cut or padded with 'X' to 10 characters.
    public static ChatUserData Create(string name)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string myId = deviceId.Length >= ID_LENGTH ? deviceId.Substring(0, ID_LENGTH) : deviceId.PadRight(ID_LENGTH, 'X');
        return new ChatUserData(myId, name);
    }

    // The user a SenderID names.
    public static ChatUserData Parse(string senderID)
    {
        if (senderID.Length <= ID_LENGTH)
        {
            return new ChatUserData(senderID, string.Empty);
        }
        return new ChatUserData(senderID.Substring(0, ID_LENGTH), senderID.Substring(ID_LENGTH));
    }

    public bool IsSameUser(ChatUserData other)
    {
        return other != null && SenderID.Equals(other.SenderID);
    }
}
