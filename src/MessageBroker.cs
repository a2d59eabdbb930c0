/*
 * Lazily created singleton that routes messages by their generic type. Each type maps to one
 * multicast delegate built from all of its subscribers, and Send invokes that delegate at once, on
 * the caller's thread.
 */
using System;
using System.Collections.Generic;

public class MessageBroker : IMessageBroker
{
    private static MessageBroker _instance;
    private readonly Dictionary<Type, object> _subscribers = new Dictionary<Type, object>();

    public static MessageBroker Instance()
    {
        return _instance ??= new MessageBroker();
    }

    public void SubscribeTo<TMessage>(Action<TMessage> callBack)
    {
        if (_subscribers.TryGetValue(typeof(TMessage), out var value))
        {
            // Combining keeps earlier subscribers; subscribing the same callback twice makes it
            // run twice.
            callBack = (value as Action<TMessage>) + callBack;
        }

        _subscribers[typeof(TMessage)] = callBack;
    }

    public void UnSubscribeFrom<TMessage>(Action<TMessage> callBack)
    {
        if (!_subscribers.TryGetValue(typeof(TMessage), out var value)) return;

        // Subtraction removes the last matching registration; when none remain, the entry is
        // dropped and Send finds nothing.
        callBack = (value as Action<TMessage>) - callBack;

        if (callBack != null)
        {
            _subscribers[typeof(TMessage)] = callBack;
        }
        else
        {
            _subscribers.Remove(typeof(TMessage));
        }
    }

    public void Send<TMessage>(TMessage message)
    {
        if (_subscribers.TryGetValue(typeof(TMessage), out var value))
        {
            (value as Action<TMessage>)?.Invoke(message);
        }
    }
}
