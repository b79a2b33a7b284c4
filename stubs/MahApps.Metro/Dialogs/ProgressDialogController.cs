// Stand-in for MahApps.Metro ProgressDialogController: drives the non-modal progress window (title, message, a
// progress bar from 0 to 1 or indeterminate) from any thread. Only CloseAsync closes it, unless it is cancelable.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs;

public class ProgressDialogController
{
    private readonly ProgressBar _bar;
    private readonly TextBlock _message;
    private readonly Window _window;
    private bool _closing;

    internal ProgressDialogController(Window window, TextBlock message, ProgressBar bar, bool isCancelable)
    {
        _window = window;
        _message = message;
        _bar = bar;
        window.Closing += (_, e) => e.Cancel = !_closing && !isCancelable;
        window.Closed += (_, _) => IsOpen = false;
    }

    public bool IsOpen { get; private set; }

    public void SetTitle(string title) => _window.Dispatcher.Invoke(() => _window.Title = title);

    public void SetMessage(string message) => _window.Dispatcher.Invoke(() => _message.Text = message);

    public void SetProgress(double value) => _window.Dispatcher.Invoke(() =>
    {
        _bar.IsIndeterminate = false;
        _bar.Value = value;
    });

    public void SetIndeterminate() => _window.Dispatcher.Invoke(() => _bar.IsIndeterminate = true);

    public Task CloseAsync() => _window.Dispatcher.InvokeAsync(() =>
    {
        _closing = true;
        _window.Close();
    }).Task;

    internal void Open()
    {
        _window.Show();
        IsOpen = true;
    }
}
