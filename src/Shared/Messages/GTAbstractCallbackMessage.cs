/*
 * A base for messages with an optional result callback; Execute passes the outcome to it, or does
 * nothing if the callback is null.
 */
using System;

namespace Shared.Messages;

public abstract class GTAbstractCallbackMessage
{
    private readonly Action<bool> _callback;

    protected GTAbstractCallbackMessage(Action<bool> callback) => _callback = callback;

    public void Execute(bool wasDone) => _callback?.Invoke(wasDone);
}
