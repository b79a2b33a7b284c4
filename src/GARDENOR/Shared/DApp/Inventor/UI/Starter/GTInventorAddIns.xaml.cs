/*
 * Shows five lists of add-on view models in separate sections, hiding each section whose list is
 * empty. Mouse-wheel input over the content is swallowed and re-raised on the nearest enclosing
 * ScrollViewer, found by a walk up the visual tree, so the outer view scrolls instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GARDENOR.ViewModel;
using Panel = System.Windows.Controls.Panel;

namespace GARDENOR.Shared.DApp.Inventor.UI.Starter;

public partial class GTInventorAddIns
{
    public GTInventorAddIns(IEnumerable<GTAddOnViewModel> globalIndependent,
        IEnumerable<GTAddOnViewModel> globalDependent,
        IEnumerable<GTAddOnViewModel> userIndependent, IEnumerable<GTAddOnViewModel> userDependent,
        IEnumerable<GTAddOnViewModel> gardenorAddIns)
    {
        // Must run first, because the named elements assigned below exist only after it.
        InitializeComponent();
        allUserIndepView.ItemsSource = globalIndependent;
        allUserDepView.ItemsSource = globalDependent;
        this.userIndepView.ItemsSource = userIndependent;
        this.userDepView.ItemsSource = userDependent;
        gardenorAddInView.ItemsSource = gardenorAddIns;
        // Each list's Any() decides its section's visibility, and Collapsed also removes the
        // section from the layout.
        if (!globalIndependent.Any()) allUserIndependent.Visibility = Visibility.Collapsed;
        if (!globalDependent.Any()) allUserDependent.Visibility = Visibility.Collapsed;
        if (!userIndependent.Any()) this.userIndependent.Visibility = Visibility.Collapsed;
        if (!userDependent.Any()) this.userDependent.Visibility = Visibility.Collapsed;
        if (!gardenorAddIns.Any()) this.gardenorAddIns.Visibility = Visibility.Collapsed;
    }

    private void SearchModeConfig_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            { RoutedEvent = UIElement.MouseWheelEvent, Source = e.Source };
        // Marking the preview handled stops the inner control's own wheel handling; if no
        // ScrollViewer ancestor exists, the wheel is simply swallowed.
        e.Handled = true;
        FindParent<ScrollViewer>(this)?.RaiseEvent(eventArg);
    }

    private static T FindParent<T>(DependencyObject child) where T : DependencyObject
    {
        try
        {
            if (child == null) return null;
            var parent = default(T);
            // The walk starts at the parent, so the child itself is never returned; the result is
            // the nearest ancestor that is a FrameworkElement of type T, and null if there is none
            // or on any exception.
            var parentObject = VisualTreeHelper.GetParent(child);

            do
            {
                if (parentObject is FrameworkElement frameworkElement && frameworkElement is T)
                {
                    parent = (T)parentObject;
                    break;
                }

                if (parentObject != null) parentObject = VisualTreeHelper.GetParent(parentObject);
            } while (parentObject != null);

            return parent;
        }
        catch
        {
            return null;
        }
    }
}
