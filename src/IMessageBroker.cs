/*
 * Declares publish-subscribe operations where callbacks and messages are keyed by message type.
 */
using System;

public interface IMessageBroker
{
    void SubscribeTo<TMessage>(Action<TMessage> callBack);
    void UnSubscribeFrom<TMessage>(Action<TMessage> callBack);
    void Send<TMessage>(TMessage message);
}
