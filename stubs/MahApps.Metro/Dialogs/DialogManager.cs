// Stand-in for MahApps.Metro DialogManager: the dialogs are plain WPF windows built in code, opened on the UI thread
// over the owner window; the tasks end with the button the user pressed or the name and password typed. Closing a
// dialog window counts as cancel (DialogResultOnCancel, else Canceled; a cancelled login gives null).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs;

public static class DialogManager
{
    public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
        MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null) =>
        window.Dispatcher.InvokeAsync(() => ShowMessage(window, title, message, style, settings)).Task;

    public static Task<LoginDialogData> ShowLoginAsync(this MetroWindow window, string title, string message,
        LoginDialogSettings settings = null) =>
        window.Dispatcher.InvokeAsync(() => ShowLogin(window, title, message, settings)).Task;

    internal static Dispatcher UiDispatcher => Application.Current.Dispatcher;

    internal static Window ActiveWindow() =>
        Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;

    internal static MessageDialogResult ShowMessage(Window owner, string title, string message, MessageDialogStyle style,
        MetroDialogSettings settings)
    {
        var s = settings ?? (owner as MetroWindow)?.MetroDialogOptions ?? new MetroDialogSettings();
        var result = s.DialogResultOnCancel ?? MessageDialogResult.Canceled;
        var buttons = ButtonBar();
        var window = NewWindow(owner, title, Text(message), buttons);
        AddButton(window, buttons, s.AffirmativeButtonText, s.DefaultButtonFocus == MessageDialogResult.Affirmative,
            () => result = MessageDialogResult.Affirmative);
        if (style != MessageDialogStyle.Affirmative)
            AddButton(window, buttons, s.NegativeButtonText, s.DefaultButtonFocus == MessageDialogResult.Negative,
                () => result = MessageDialogResult.Negative);
        if (style == MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary)
            AddButton(window, buttons, s.FirstAuxiliaryButtonText, s.DefaultButtonFocus == MessageDialogResult.FirstAuxiliary,
                () => result = MessageDialogResult.FirstAuxiliary);
        // ShowDialog runs a nested message loop and disables the application's other windows until
        // the dialog closes, whereas MahApps shows the dialog as an overlay inside the owner
        // window.
        window.ShowDialog();
        return result;
    }

    internal static LoginDialogData ShowLogin(Window owner, string title, string message, LoginDialogSettings settings)
    {
        var s = settings ?? new LoginDialogSettings();
        var user = new TextBox { Text = s.InitialUsername ?? string.Empty, CharacterCasing = s.UsernameCharacterCasing };
        var password = new PasswordBox { Margin = new Thickness(0, 0, 0, 12) };
        LoginDialogData data = null;
        var buttons = ButtonBar();
        var window = NewWindow(owner, title, Text(message), Text("Username"), user, Text("Password"), password, buttons);
        AddButton(window, buttons, s.AffirmativeButtonText, s.DefaultButtonFocus == MessageDialogResult.Affirmative,
            () => data = new LoginDialogData { Username = user.Text, Password = password.Password });
        if (s.NegativeButtonVisibility == Visibility.Visible)
            AddButton(window, buttons, s.NegativeButtonText, s.DefaultButtonFocus == MessageDialogResult.Negative, () => { });
        window.Loaded += (_, _) => user.Focus();
        window.ShowDialog();
        return data;
    }

    /// <summary>
    /// No MetroDialogSettings reach this dialog, and isCancelable only lets the window be closed,
    /// while MahApps shows a Cancel button and reports it through the controller's IsCanceled and
    /// Canceled.
    /// </summary>
    internal static ProgressDialogController ShowProgress(Window owner, string title, string message, bool isCancelable)
    {
        var text = Text(message);
        var bar = new ProgressBar { Height = 16, Maximum = 1 };
        var controller = new ProgressDialogController(NewWindow(owner, title, text, bar), text, bar, isCancelable);
        controller.Open();
        return controller;
    }

    private static Window NewWindow(Window owner, string title, params UIElement[] content)
    {
        var panel = new StackPanel { Margin = new Thickness(16), MinWidth = 360 };
        foreach (var element in content) panel.Children.Add(element);
        var window = new Window
        {
            Title = title, Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize,
            ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterScreen
        };
        if (owner is { IsLoaded: true })
        {
            window.Owner = owner;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        return window;
    }

    private static TextBlock Text(string text) =>
        new() { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 520, Margin = new Thickness(0, 0, 0, 8) };

    private static StackPanel ButtonBar() =>
        new() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

    private static void AddButton(Window window, Panel bar, string text, bool isDefault, Action onClick)
    {
        // No button sets IsCancel, so Escape does nothing and only the close box cancels, unlike
        // MahApps, where Escape cancels the dialog.
        var button = new Button { Content = text, IsDefault = isDefault, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
        button.Click += (_, _) =>
        {
            onClick();
            window.Close();
        };
        bar.Children.Add(button);
    }
}
