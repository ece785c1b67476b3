// Stand-in for the game's own server (not rebuilt): the messages said in each chat channel.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class ChatChannels
    {
        /// <summary>How many of a channel's last messages its history gives.</summary>
        public const int HistorySize = 50;

        readonly Dictionary<string, List<JsonObject>> channels = new Dictionary<string, List<JsonObject>>();

        /// <summary>{channel, Sender, Message} → {status, count}: the message is kept in the channel.</summary>
        public JsonObject Add(JsonObject request)
        {
            string channel = Json.Str(request, "channel");
            if (channel.Length == 0)
            {
                return Json.Rejected("the message names no channel");
            }
            List<JsonObject> messages;
            if (!channels.TryGetValue(channel, out messages))
            {
                messages = channels[channel] = new List<JsonObject>();
            }
            messages.Add(new JsonObject
            {
                ["Sender"] = Json.Str(request, "Sender"),
                ["Message"] = Json.Str(request, "Message"),
            });

            JsonObject answer = Json.Ok();
            answer["count"] = messages.Count;
            return answer;
        }

        /// <summary>{channel} → {status, channel, messages}: the channel's last messages, oldest first.</summary>
        public JsonObject LoadHistory(JsonObject request)
        {
            string channel = Json.Str(request, "channel");
            List<JsonObject> messages;
            channels.TryGetValue(channel, out messages);
            var history = new JsonArray();
            if (messages != null)
            {
                foreach (JsonObject message in messages.Skip(messages.Count - HistorySize > 0 ? messages.Count - HistorySize : 0))
                {
                    history.Add(message.DeepClone());
                }
            }

            JsonObject answer = Json.Ok();
            answer["channel"] = channel;
            answer["messages"] = history;
            return answer;
        }
    }
}
