// Stand-in for MahApps.Metro IDialogCoordinator/DialogCoordinator: shows the DialogManager dialogs over the active
// window (else the main window). The context (a view model) is not looked up: no view registers one here. With no
// window at all (a run without the main window) the progress dialog is refused, as MahApps refuses a context that no
// window registers, so no stray window opens and closes (and with it ends) a windowless run.
namespace MahApps.Metro.Controls.Dialogs;

public interface IDialogCoordinator
{
    Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
        MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

    Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null);

    Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message,
        bool isCancelable = false, MetroDialogSettings settings = null);
}

public class DialogCoordinator : IDialogCoordinator
{
    public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
        MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null) =>
        DialogManager.UiDispatcher.InvokeAsync(() =>
            DialogManager.ShowMessage(DialogManager.ActiveWindow(), title, message, style, settings)).Task;

    public Task<LoginDialogData> ShowLoginAsync(object context, string title, string message,
        LoginDialogSettings settings = null) =>
        DialogManager.UiDispatcher.InvokeAsync(() =>
            DialogManager.ShowLogin(DialogManager.ActiveWindow(), title, message, settings)).Task;

    public async Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message,
        bool isCancelable = false, MetroDialogSettings settings = null) =>
        await DialogManager.UiDispatcher.InvokeAsync(() => DialogManager.ActiveWindow() is { } owner
            ? DialogManager.ShowProgress(owner, title, message, isCancelable)
            : null) ?? throw new InvalidOperationException("Context is not registered.");
}
