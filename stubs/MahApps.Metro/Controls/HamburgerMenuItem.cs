// Stand-in for MahApps.Metro HamburgerMenuItem, HamburgerMenuIconItem and HamburgerMenuGlyphItem: data items of the
// hamburger menu lists, with bindable properties.
using System.Windows;
using System.Windows.Input;

namespace MahApps.Metro.Controls;

/// <summary>
/// A DependencyObject here, where the package derives its menu items from Freezable.
/// </summary>
public class HamburgerMenuItem : DependencyObject
{
    public static readonly DependencyProperty LabelProperty = Register<HamburgerMenuItem>(nameof(Label), typeof(string), null);
    public static readonly DependencyProperty ToolTipProperty = Register<HamburgerMenuItem>(nameof(ToolTip), typeof(object), null);
    public static readonly DependencyProperty TagProperty = Register<HamburgerMenuItem>(nameof(Tag), typeof(object), null);
    /// <summary>
    /// No CommandParameter or CommandTarget beside Command, unlike the package's item.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = Register<HamburgerMenuItem>(nameof(Command), typeof(ICommand), null);
    public static readonly DependencyProperty IsEnabledProperty = Register<HamburgerMenuItem>(nameof(IsEnabled), typeof(bool), true);

    public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public object ToolTip { get => GetValue(ToolTipProperty); set => SetValue(ToolTipProperty, value); }
    public object Tag { get => GetValue(TagProperty); set => SetValue(TagProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

    protected static DependencyProperty Register<T>(string name, Type type, object value) =>
        DependencyProperty.Register(name, type, typeof(T), new PropertyMetadata(value));
}

public class HamburgerMenuIconItem : HamburgerMenuItem
{
    public static readonly DependencyProperty IconProperty = Register<HamburgerMenuIconItem>(nameof(Icon), typeof(object), null);

    public object Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }
}

public class HamburgerMenuGlyphItem : HamburgerMenuItem
{
    public static readonly DependencyProperty GlyphProperty = Register<HamburgerMenuGlyphItem>(nameof(Glyph), typeof(string), null);

    public string Glyph { get => (string)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
}
