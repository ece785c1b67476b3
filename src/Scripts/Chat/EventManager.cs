using System;
using System.Collections.Generic;

// The chat screens' events: who listens to each, and telling them.
public static class EventManager
{
    private static readonly Dictionary<EventName, Action<object>> listeners = new Dictionary<EventName, Action<object>>();

    public static void AddListener(EventName eventName, Action<object> listener)
    {
        Action<object> current;
        listeners.TryGetValue(eventName, out current);
        listeners[eventName] = current + listener;
    }

    public static void RemoveListener(EventName eventName, Action<object> listener)
    {
        Action<object> current;
        if (listeners.TryGetValue(eventName, out current))
        {
            listeners[eventName] = current - listener;
        }
    }

    public static void TriggerEvent(EventName eventName, object data)
    {
        Action<object> current;
        if (listeners.TryGetValue(eventName, out current) && current != null)
        {
            current(data);
        }
    }
}

// What happened in the chat screens, and what each event carries.
public enum EventName
{
    DeleteChatConversationEvent,    // a private conversation is closed: its ChannelData
    ChatClickEvent,                 // a private conversation is opened: its ChannelData
    JointPWMEvent,                  // a "play with me" invite is taken: its PWMData
    ActivePrivateChannel            // a channel's tab is switched: the channel's id
}
