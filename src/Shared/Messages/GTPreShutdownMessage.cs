/*
 * Collects cleanup actions from receivers before shutdown. If any receiver sets StopShutdown,
 * InvokeCallback does nothing. Otherwise it runs the actions in the order they were added,
 * ignoring exceptions so that one failing action does not stop the rest. Finally it runs the
 * optional callback.
 */
using System;
using System.Collections.Generic;

namespace Shared.Messages;

public class GTPreShutdownMessage
{
    private readonly List<Action> _shutdownActions;
    private readonly Action _callback;

    public bool StopShutdown { get; set; }

    public GTPreShutdownMessage(Action callback = null)
    {
        _callback = callback;
        _shutdownActions = new List<Action>();
    }

    public void AddAction(Action action) => _shutdownActions.Add(action);

    public void InvokeCallback()
    {
        if (StopShutdown)
        {
            return;
        }

        foreach (Action action in _shutdownActions)
        {
            try
            {
                action?.Invoke();
            }
            catch
            {
                // ignored
            }
        }

        _callback?.Invoke();
    }
}
