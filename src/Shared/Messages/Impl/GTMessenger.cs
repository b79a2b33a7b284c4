/*
 * A static front for the CommunityToolkit WeakReferenceMessenger default instance, which
 * GTAppStatus and its handler use to exchange messages. Register checks for an existing handler
 * first, so registering the same recipient and message type twice does nothing instead of
 * throwing. Recipients are held weakly, so a handler lasts only while its recipient is still
 * referenced elsewhere.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace Shared.Messages.Impl;

public static class GTMessenger
{
    public static void Register<TMessage>(object recipient, MessageHandler<object, TMessage> handler)
        where TMessage : class
    {
        if (WeakReferenceMessenger.Default.IsRegistered<TMessage>(recipient))
        {
            return;
        }

        WeakReferenceMessenger.Default.Register(recipient, handler);
    }

    public static void Send<TMessage>(TMessage message)
        where TMessage : class => WeakReferenceMessenger.Default.Send(message);

    /// <summary>
    /// Creates a TMessage with its parameterless constructor and sends it.
    /// </summary>
    public static void Send<TMessage>() where TMessage : class, new() =>
        WeakReferenceMessenger.Default.Send<TMessage>();

    public static void Unregister<TMessage>(object recipient) where TMessage : class =>
        WeakReferenceMessenger.Default.Unregister<TMessage>(recipient);

    public static void UnregisterAll(object o) => WeakReferenceMessenger.Default.UnregisterAll(o);
}
