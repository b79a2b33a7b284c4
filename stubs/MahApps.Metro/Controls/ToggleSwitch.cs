// Stand-in for MahApps.Metro ToggleSwitch: a header over a check box bound to IsOn; each change of IsOn raises Toggled.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class ToggleSwitch : HeaderedContentControl
{
    public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(nameof(Toggled),
        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

    /// <summary>
    /// Unlike MahApps, there is no OnContent or OffContent, and Toggled, raised after every change
    /// of IsOn, is the only change signal.
    /// </summary>
    public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(nameof(IsOn), typeof(bool),
        typeof(ToggleSwitch), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, _) => ((ToggleSwitch)d).RaiseEvent(new RoutedEventArgs(ToggledEvent))));

    static ToggleSwitch() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));

    public event RoutedEventHandler Toggled
    {
        add => AddHandler(ToggledEvent, value);
        remove => RemoveHandler(ToggledEvent, value);
    }

    public bool IsOn
    {
        get => (bool)GetValue(IsOnProperty);
        set => SetValue(IsOnProperty, value);
    }
}
