using JsonFx.Json;

// A chat message: what it asks for (cmd) and its text or JSON payload, with the sender's Facebook id. It travels as JSON.
public class MessageData
{
    public MessageCmd cmd;
    public string content;
    public string fbId;

    // For JsonFx, which reads a received message.
    public MessageData()
    {
    }

    public MessageData(MessageCmd cmd, string content)
    {
        this.cmd = cmd;
        this.content = content;
    }

    public string ToMessage()
    {
        return JsonWriter.Serialize(this);
    }

    public static MessageData Parse(string message)
    {
        return JsonReader.Deserialize<MessageData>(message);
    }
}

public enum MessageCmd
{
    Chat,
    FriendRequest,
    RaisePWM,
    JointPWM,
    CancelPWM,
    ClanAid
}
