/*
 * Message that asks for the progress dialog with a given id to close; it carries a settable IsDone
 * flag and an optional callback.
 */
using System;
using System.Threading.Tasks;
using Shared.Const;

namespace GARDENOR.Shared.Messages;

public class GTCloseProgressDialogMessage
{
    private readonly Action _callback;

    public GTCloseProgressDialogMessage(GTShowMessageConst id, Action callback = null)
    {
        Id = id;
        _callback = callback;
    }

    public GTShowMessageConst Id { get; }

    public bool IsDone { get; set; }

    public void DoCallback()
    {
        // The callback runs on the thread pool and is not awaited; a null callback does nothing.
        Task.Run(() => _callback?.Invoke());
    }
}
