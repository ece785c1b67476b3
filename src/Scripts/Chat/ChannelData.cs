// A chat channel: a 10-character id and a name. Public channels are an id and a ChannelType name ("ADIDIDIDA0World",
// a clan id padded with 'X' then "Clan"); a private channel is the other user, its id and name those of the user.
public class ChannelData
{
    private const int ID_LENGTH = 10;

    public string id;
    public string channelName;
    public string fbId;

    public ChannelData(string id, string name)
    {
        this.id = id;
        this.channelName = name;
    }

    // The channel's Photon Chat name: a public channel's name, or a private channel's user id.
    public string ToChannelInfo()
    {
        return id + channelName;
    }

    public bool IsSameChannel(ChannelData other)
    {
        return other != null && ToChannelInfo().Equals(other.ToChannelInfo());
    }

    // The channel a Photon Chat channel name (or a user id) names.
    public static ChannelData Parse(string channelInfo)
    {
        if (channelInfo.Length <= ID_LENGTH)
        {
            return new ChannelData(channelInfo, string.Empty);
        }
        return new ChannelData(channelInfo.Substring(0, ID_LENGTH), channelInfo.Substring(ID_LENGTH));
    }

    // The private channel with a user: its id and name are the user's.
    public static ChannelData Parse(ChatUserData user)
    {
        ChannelData channel = new ChannelData(user.id, user.name);
        channel.fbId = user.fbId;
        return channel;
    }
}

// The kinds of chat channel; a public channel's name is its kind's name.
public enum ChannelType
{
    World,
    Clan,
    Individual,
    Public
}
