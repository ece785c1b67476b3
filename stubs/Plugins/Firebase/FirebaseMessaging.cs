// Stand-in for Firebase Cloud Messaging (Firebase.Messaging), not rebuilt: called members only. No push
// message arrives by itself; the host (a test) delivers one with Receive or ReceiveToken.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        /// <summary>The host's part, not in the SDK: delivers a push message to the MessageReceived handlers.</summary>
        public static void Receive(FirebaseMessage message) => MessageReceived?.Invoke(null, new MessageReceivedEventArgs(message));

        /// <summary>The host's part, not in the SDK: hands a registration token to the TokenReceived handlers.</summary>
        public static void ReceiveToken(string token) => TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token));
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public sealed class FirebaseMessage
    {
        /// <summary>The notification part, or null for a data-only message.</summary>
        public FirebaseNotification Notification { get; set; }
        public string From { get; set; } = "";
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }

    public sealed class FirebaseNotification { }
}
