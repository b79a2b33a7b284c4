/*
 * Fills four lists with groups of add-on view models and hides the section of any group that is
 * empty. Mouse wheel input over the configuration list is marked handled and raised again on the
 * nearest ScrollViewer ancestor. The surrounding view therefore scrolls instead of the inner list.
 * FindParent does that ancestor lookup by walking up the visual tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GARDENOR.ViewModel;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI.Starter
{
    /// <summary>
    ///     Interaction logic for GTConfigTkName.xaml
    /// </summary>
    public partial class GTConfigTkName : UserControl
    {
        public GTConfigTkName(IEnumerable<GTAddOnViewModel> prjModel, IEnumerable<GTAddOnViewModel> txtModel,
            IEnumerable<GTAddOnViewModel> globalModel, IEnumerable<GTAddOnViewModel> altPathModel)
        {
            this.InitializeComponent();
            this.TkView.ItemsSource = prjModel;
            this.TkTxtView.ItemsSource = txtModel;
            this.TkDataView.ItemsSource = globalModel;
            this.TkAltPathView.ItemsSource = altPathModel;
            // Any() enumerates each sequence once here, and deferred sources will be enumerated
            // again when the lists bind.
            if (!prjModel.Any())
                this.prj.Visibility = Visibility.Collapsed;
            if (!txtModel.Any())
                this.creo.Visibility = Visibility.Collapsed;
            if (!globalModel.Any())
                this.global.Visibility = Visibility.Collapsed;
            if (!altPathModel.Any())
                this.altPath.Visibility = Visibility.Collapsed;
        }

        private void SearchModeConfig_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh args object is needed because the original is marked handled, so re-raising
            // it would not reach ordinary handlers.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = e.Source
            };
            e.Handled = true;
            // Without a ScrollViewer ancestor, the wheel input is swallowed and nothing scrolls.
            var parent = FindParent<ScrollViewer>(this);
            parent?.RaiseEvent(e2);
        }

        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Any exception during the walk makes the lookup return null, the same result as
            // finding no match.
            try
            {
                if (child == null) return null;
                T parent = null;
                // The walk starts at the parent, so the child itself is never returned even if it
                // is a T.
                var parentObject = VisualTreeHelper.GetParent(child);
                do
                {
                    // Only ancestors that are FrameworkElement can match.
                    if (parentObject is FrameworkElement element && element is T result)
                    {
                        parent = result;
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
}
