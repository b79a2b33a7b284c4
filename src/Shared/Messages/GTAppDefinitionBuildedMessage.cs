/*
 * A message with a force flag and a callback that InvokeCallback runs at most once, because it
 * clears the callback after the first call.
 */
using System;

namespace Shared.Messages;

internal class GTAppDefinitionBuildedMessage
{
    private Action _callback;

    // Indicates a forcedrefresh
    public bool Force { get; }

    public GTAppDefinitionBuildedMessage(bool force, Action callback)
    {
        _callback = callback;
        Force = force;
    }

    public void InvokeCallback()
    {
        _callback?.Invoke();
        _callback = null;
    }
}
