// Stand-in for MahApps.Metro HamburgerMenu: a pane with the item and option lists beside the content; a click on a
// list entry (not on a button inside it) runs the entry's Command, as the package does, and raises ItemInvoked.
// IsPaneOpen widens the pane.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MahApps.Metro.Controls;

public delegate void HamburgerMenuItemInvokedRoutedEventHandler(object sender, HamburgerMenuItemInvokedEventArgs args);

public class HamburgerMenuItemInvokedEventArgs : RoutedEventArgs
{
    public HamburgerMenuItemInvokedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

    public object InvokedItem { get; init; }

    public bool IsItemOptions { get; init; }
}

public class HamburgerMenu : ContentControl
{
    /// <summary>
    /// Only ItemInvoked is raised here; the package also raises ItemClick and OptionsItemClick for
    /// the two lists.
    /// </summary>
    public static readonly RoutedEvent ItemInvokedEvent = EventManager.RegisterRoutedEvent(nameof(ItemInvoked),
        RoutingStrategy.Direct, typeof(HamburgerMenuItemInvokedRoutedEventHandler), typeof(HamburgerMenu));

    public static readonly DependencyProperty ItemsSourceProperty = Register(nameof(ItemsSource), typeof(IEnumerable), null);
    public static readonly DependencyProperty ItemTemplateProperty = Register(nameof(ItemTemplate), typeof(DataTemplate), null);
    public static readonly DependencyProperty SelectedItemProperty = Register(nameof(SelectedItem), typeof(object), null);
    public static readonly DependencyProperty SelectedIndexProperty = Register(nameof(SelectedIndex), typeof(int), -1);
    public static readonly DependencyProperty OptionsItemsSourceProperty = Register(nameof(OptionsItemsSource), typeof(IEnumerable), null);
    public static readonly DependencyProperty OptionsItemTemplateProperty = Register(nameof(OptionsItemTemplate), typeof(DataTemplate), null);
    public static readonly DependencyProperty SelectedOptionsItemProperty = Register(nameof(SelectedOptionsItem), typeof(object), null);
    public static readonly DependencyProperty SelectedOptionsIndexProperty = Register(nameof(SelectedOptionsIndex), typeof(int), -1);
    /// <summary>
    /// IsPaneOpen is the only layout setting here; the package's DisplayMode, OpenPaneLength and
    /// CompactPaneLength are absent.
    /// </summary>
    public static readonly DependencyProperty IsPaneOpenProperty = Register(nameof(IsPaneOpen), typeof(bool), false);

    static HamburgerMenu() =>
        DefaultStyleKeyProperty.OverrideMetadata(typeof(HamburgerMenu), new FrameworkPropertyMetadata(typeof(HamburgerMenu)));

    public event HamburgerMenuItemInvokedRoutedEventHandler ItemInvoked
    {
        add => AddHandler(ItemInvokedEvent, value);
        remove => RemoveHandler(ItemInvokedEvent, value);
    }

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public IEnumerable OptionsItemsSource { get => (IEnumerable)GetValue(OptionsItemsSourceProperty); set => SetValue(OptionsItemsSourceProperty, value); }
    public DataTemplate OptionsItemTemplate { get => (DataTemplate)GetValue(OptionsItemTemplateProperty); set => SetValue(OptionsItemTemplateProperty, value); }
    public object SelectedOptionsItem { get => GetValue(SelectedOptionsItemProperty); set => SetValue(SelectedOptionsItemProperty, value); }
    public int SelectedOptionsIndex { get => (int)GetValue(SelectedOptionsIndexProperty); set => SetValue(SelectedOptionsIndexProperty, value); }
    public bool IsPaneOpen { get => (bool)GetValue(IsPaneOpenProperty); set => SetValue(IsPaneOpenProperty, value); }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        foreach (var part in new[] { "PART_ButtonsListView", "PART_OptionsListView" })
            if (GetTemplateChild(part) is ListBox list)
                list.PreviewMouseLeftButtonUp += OnListClick;
    }

    private static DependencyProperty Register(string name, Type type, object value) =>
        DependencyProperty.Register(name, type, typeof(HamburgerMenu), new PropertyMetadata(value));

    private void OnListClick(object sender, MouseButtonEventArgs e)
    {
        var list = (ListBox)sender;
        for (var d = e.OriginalSource as DependencyObject; d != null && d != list;
             d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
        {
            if (d is ButtonBase) return;
            if (d is not ListBoxItem entry) continue;
            var item = list.ItemContainerGenerator.ItemFromContainer(entry);
            // CanExecute and Execute get null here, whereas the package passes the item's
            // CommandParameter.
            if (item is HamburgerMenuItem { IsEnabled: true, Command: { } command } && command.CanExecute(null))
                command.Execute(null);
            RaiseEvent(new HamburgerMenuItemInvokedEventArgs(ItemInvokedEvent, this)
            {
                InvokedItem = item,
                IsItemOptions = list.Name == "PART_OptionsListView"
            });
            return;
        }
    }
}
