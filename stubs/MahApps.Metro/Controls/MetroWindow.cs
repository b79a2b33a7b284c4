// Stand-in for MahApps.Metro MetroWindow and WindowCommands: a plain Window whose template shows the window commands
// above the content and the flyouts over it; the dialog settings default for the window's dialogs.
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace MahApps.Metro.Controls;

public class MetroWindow : Window
{
    public static readonly DependencyProperty LeftWindowCommandsProperty =
        DependencyProperty.Register(nameof(LeftWindowCommands), typeof(WindowCommands), typeof(MetroWindow));

    public static readonly DependencyProperty RightWindowCommandsProperty =
        DependencyProperty.Register(nameof(RightWindowCommands), typeof(WindowCommands), typeof(MetroWindow));

    public static readonly DependencyProperty FlyoutsProperty =
        DependencyProperty.Register(nameof(Flyouts), typeof(FlyoutsControl), typeof(MetroWindow));

    static MetroWindow() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));

    public WindowCommands LeftWindowCommands
    {
        get => (WindowCommands)GetValue(LeftWindowCommandsProperty);
        set => SetValue(LeftWindowCommandsProperty, value);
    }

    public WindowCommands RightWindowCommands
    {
        get => (WindowCommands)GetValue(RightWindowCommandsProperty);
        set => SetValue(RightWindowCommandsProperty, value);
    }

    public FlyoutsControl Flyouts
    {
        get => (FlyoutsControl)GetValue(FlyoutsProperty);
        set => SetValue(FlyoutsProperty, value);
    }

    /// <summary>
    /// Unlike MahApps, where MetroDialogOptions is a dependency property, this is a plain property,
    /// so a style or binding cannot set it; ShowMessage falls back to it when no settings are
    /// passed.
    /// </summary>
    public MetroDialogSettings MetroDialogOptions { get; set; } = new();
}

public class WindowCommands : ItemsControl
{
    static WindowCommands() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowCommands), new FrameworkPropertyMetadata(typeof(WindowCommands)));
}
