/*
 * Shows two lists of environment setting comparisons side by side and keeps their vertical
 * scrolling in step. The constructor binds the Left and Right collections of a view model, but
 * only while the project reference still resolves. Page_Loaded finds each list's ScrollViewer and
 * hooks mirrored scroll handlers, which the finalizer tries to unhook. The search box, the Equals
 * toggle and the NotEquals toggle each replace the filter on both lists, so the last one used
 * wins.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;

using Shared.Util;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.UI
{
    /// <summary>
    /// Interaction logic for PageEnvSettings.xaml
    /// </summary>
    public partial class GTEnvSettingsAnalyze : Page
    {
        private ScrollViewer _svLeft;
        private ScrollViewer _svRight;

        public GTEnvSettingsAnalyze()
        {
            InitializeComponent();

            // Prj is a weak reference. If its target is gone, the page stays without a DataContext
            // or items.
            if (AnalyzeMainWindow.Model.Prj.TryGetTarget(out GARDENOR.Core.DApp.Creo.GTCreoProject prj))
            {
                if (prj is null) return;

                // View bindings
                GTEnvSettingsAnalyzeViewModel viewModel = new(AnalyzeMainWindow.Registry, prj);
                DataContext = viewModel;
                GARDENOREnvironment.ItemsSource = viewModel.Left;
                ProjectEnvironment.ItemsSource = viewModel.Right;
            }
        }

        /// <summary>
        /// If Page_Loaded never assigned the viewers, the fields are null and the resulting
        /// exception is swallowed.
        /// </summary>
        ~GTEnvSettingsAnalyze()
        {
            try
            {
                _svLeft.ScrollChanged -= SvLeftScrollChanged;
                _svRight.ScrollChanged -= SvRightScrollChanged;
            }
            catch
            {
                // ignored
            }
        }

        private bool EqualsFilter(object obj)
        {
            // Items of any other type are hidden.
            if (obj is not GTEnvironmentSettingCompare ent) return false;

            return ent.IsEquals;
        }

        /// <summary>
        ///     Filters the List of Compare Options
        /// </summary>
        private void Filter(object sender, TextChangedEventArgs e)
        {
            var dataview1 = CollectionViewSource.GetDefaultView(GARDENOREnvironment.ItemsSource);
            var dataview2 = CollectionViewSource.GetDefaultView(ProjectEnvironment.ItemsSource);
            if (dataview1 == null || dataview2 == null) return;

            // Below three characters the filter is cleared and every item is shown again.
            if (FilterBox.Text.Length < 3)
            {
                dataview1.Filter = null;
                dataview2.Filter = null;
                return;
            }

            var filt = FilterBox.Text;

            if (filt == "")
            {
                dataview1.Filter = null;
                dataview2.Filter = null;
                return;
            }

            // Both sides are upper-cased, so the match ignores case; for example "mem" matches a
            // key "Mem_Size". The lambda captures filt, so later typing needs a new call.
            dataview1.Filter = o => o is GTEnvironmentSettingCompare opt && opt.Key.ToUpper().Contains(filt.ToUpper());
            dataview2.Filter = o => o is GTEnvironmentSettingCompare opt && opt.Key.ToUpper().Contains(filt.ToUpper());
        }

        private bool NotEqualsFilter(object obj)
        {
            if (obj is not GTEnvironmentSettingCompare ent) return false;

            return !ent.IsEquals;
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Assumes each list's template places the ScrollViewer as the first child of its first
            // visual child. This only holds after the template is applied, which is why it runs on
            // Loaded.
            _svLeft = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(GARDENOREnvironment, 0), 0) as ScrollViewer;
            _svRight = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(ProjectEnvironment, 0), 0) as ScrollViewer;

            if (_svLeft == null || _svRight == null) return;

            // Each handler copies its offset to the other viewer. The echoed event then finds the
            // offsets equal, so no endless loop follows.
            _svLeft.ScrollChanged += SvLeftScrollChanged;
            _svRight.ScrollChanged += SvRightScrollChanged;
        }

        private void ShowEquals(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unchecks the opposite toggle so only one comparison filter looks active.
            NotEquals.IsChecked = false;
            GARDENOREnvironment.Items.Filter = EqualsFilter;
            ProjectEnvironment.Items.Filter = EqualsFilter;
        }

        private void ShowNotEquals(object sender, System.Windows.RoutedEventArgs e)
        {
            Equals.IsChecked = false;
            GARDENOREnvironment.Items.Filter = NotEqualsFilter;
            ProjectEnvironment.Items.Filter = NotEqualsFilter;
        }

        private void SvLeftScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _svRight.ScrollToVerticalOffset(_svLeft.VerticalOffset);
        }

        private void SvRightScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _svLeft.ScrollToVerticalOffset(_svRight.VerticalOffset);
        }
    }
}
