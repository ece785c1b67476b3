// Stand-in for Photon Chat's ChatChannel (ExitGames.Client.Photon.Chat): a channel's name and its messages, oldest first,
// each beside its sender. The chat server keeps one per public channel as its history.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatChannel
    {
        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public ChatChannel(string name)
        {
            Name = name;
        }

        public void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }
    }
}
