using System.Collections.Generic;

// What ChatHandler tells the chat screens.
public delegate void OnFriendStatusUpdate(StatusData status);

public delegate void OnFriendRequestEvent(ChatUserData user);

// A public channel's messages so far, each beside its sender.
public delegate void OnGetMessages(ChannelData channel, ref List<ChatUserData> senders, ref List<MessageData> messages);

public delegate void OnGetPrivateMessages(ChannelData channel, ChatUserData sender, MessageData message);
