// A message of a channel's history kept by the game's server: its sender's user id and the message as sent.
public class ChannelMsg
{
    public string Sender;
    public string Message;
}
