/*
 * Message that opens the progress dialog with a given id and title, plus optional detail text and
 * an optional callback.
 */
using System;
using System.Threading.Tasks;
using Shared.Const;

namespace GARDENOR.Shared.Messages;

public class GTOpenProgressDialogMessage
{
    private readonly Action _callback;

    public GTOpenProgressDialogMessage(GTShowMessageConst id, string title, Action callback = null)
    {
        Title = title;
        _callback = callback;
        Id = id;
    }

    /// <summary>
    /// Only this overload sets Detail; the other leaves it null.
    /// </summary>
    public GTOpenProgressDialogMessage(GTShowMessageConst id,
        string title,
        string detail,
        Action callback = null)
        : this(id, title, callback)
    {
        Detail = detail;
    }

    public string Detail { get; }

    public GTShowMessageConst Id { get; }

    public string Title { get; }

    public void DoCallback()
    {
        // Runs the callback on the thread pool without awaiting it.
        Task.Run(() => _callback?.Invoke());
    }
}
