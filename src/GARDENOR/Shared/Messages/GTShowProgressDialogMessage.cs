/*
 * Message that updates the progress dialog with a given id, giving detail text, a progress value
 * or a callback.
 */
using System;
using System.Threading.Tasks;
using Shared.Const;

namespace GARDENOR.Shared.Messages;

public class GTShowProgressDialogMessage
{
    private readonly Action _callback;

    public GTShowProgressDialogMessage(GTShowMessageConst id, string detail, Action callback = null)
    {
        Detail = detail;
        _callback = callback;
        Id = id;
    }

    /// <summary>
    /// This overload sets Progress but takes no callback; the other constructor leaves Progress at
    /// 0.
    /// </summary>
    public GTShowProgressDialogMessage(GTShowMessageConst id, string detail, double progress)
        : this(id, detail)
    {
        Progress = progress;
    }

    public string Detail { get; }

    public GTShowMessageConst Id { get; }

    public double Progress { get; }

    public void DoCallback()
    {
        // Runs the callback on the thread pool without awaiting it.
        Task.Run(() => _callback?.Invoke());
    }
}
