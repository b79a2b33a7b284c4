// Stand-in for MahApps.Metro Flyout and FlyoutsControl: a panel shown over the window content while IsOpen, docked
// to the side that Position names (see Themes/Generic.xaml).
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public enum Position
{
    Left,
    Right,
    Top,
    Bottom
}

/// <summary>
/// Only IsOpen and Position here; the package's Flyout also animates, can be modal and shows a
/// close button.
/// </summary>
public class Flyout : HeaderedContentControl
{
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool),
        typeof(Flyout), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(nameof(Position),
        typeof(Position), typeof(Flyout), new PropertyMetadata(Position.Left));

    static Flyout() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(typeof(Flyout)));

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public Position Position
    {
        get => (Position)GetValue(PositionProperty);
        set => SetValue(PositionProperty, value);
    }
}

public class FlyoutsControl : ItemsControl
{
    static FlyoutsControl() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutsControl), new FrameworkPropertyMetadata(typeof(FlyoutsControl)));
}
