// Stand-in for MahApps.Metro DropDownButton: used here only as a button showing Icon beside its Content and raising
// Click, so it is a Button (no drop-down items).
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class DropDownButton : Button
{
    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon), typeof(object), typeof(DropDownButton));

    static DropDownButton() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));

    public object Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
}
