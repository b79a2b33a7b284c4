/*
 * Execute passes success and an error text to the callback at most once; later calls return early
 * because WasExecuted is already set.
 */
using System;

namespace Shared.Messages;

internal class GTSaveDatabaseMessage
{
    private readonly Action<bool, string> _callback;

    public bool WasExecuted { get; set; }

    public GTSaveDatabaseMessage(Action<bool, string> callback) => _callback = callback;

    public void Execute(bool wasDone, string error)
    {
        if (WasExecuted)
        {
            return;
        }

        _callback?.Invoke(wasDone, error);
        WasExecuted = true;
    }
}
