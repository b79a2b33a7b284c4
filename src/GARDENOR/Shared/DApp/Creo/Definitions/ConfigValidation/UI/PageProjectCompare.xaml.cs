/*
 * Compares the config options of two projects in side-by-side lists that scroll together. The
 * constructor builds a comparison view model from the registry and the current project, if the
 * weak project reference still holds one, and binds its Left and Right collections. After loading,
 * each list's inner ScrollViewer forwards its vertical offset to the other. The All, Equals and
 * NotEquals toggles and the search box all assign the filter of both lists. Whichever was used
 * last decides which options are visible.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;

using Shared.Util;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.UI
{
    /// <summary>
    /// Interaction logic for PageProjectCompare.xaml
    /// </summary>
    public partial class GTProjectCompare : Page
    {
        private ScrollViewer _svLeft;
        private ScrollViewer _svRight;

        public GTProjectCompare()
        {
            InitializeComponent();

            // Nothing is bound when the referenced project has been collected, leaving both lists
            // empty.
            if (AnalyzeMainWindow.Model.Prj.TryGetTarget(out GARDENOR.Core.DApp.Creo.GTCreoProject prj))
            {
                if (prj is null) return;

                // View bindings
                GTCompareViewModel viewModel = new(AnalyzeMainWindow.Registry, prj);
                DataContext = viewModel;

                LeftProject.ItemsSource = viewModel.Left;
                RightProject.ItemsSource = viewModel.Right;
            }
        }

        /// <summary>
        /// Unhooks the scroll handlers. It throws and is ignored when Page_Loaded left the fields
        /// null.
        /// </summary>
        ~GTProjectCompare()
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

        /// <summary>
        /// Passes every item, including items that are not config options.
        /// </summary>
        private static bool AllFilter(object obj)
        {
            return true;
        }

        private bool EqualsFilter(object obj)
        {
            // Only GTPtcConfigOption items can pass; anything else is filtered out.
            if (obj is not GTPtcConfigOption ent) return false;

            return ent.IsEquals;
        }

        /// <summary>
        ///     Filters the List of Compare Options
        /// </summary>
        private void Filter(object sender, TextChangedEventArgs e)
        {
            var dataview1 = CollectionViewSource.GetDefaultView(LeftProject.ItemsSource);
            var dataview2 = CollectionViewSource.GetDefaultView(RightProject.ItemsSource);
            if (dataview1 == null || dataview2 == null) return;

            // Fewer than three characters removes the text filter on both lists, including any
            // Equals or NotEquals filter set earlier.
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

            // A case-insensitive substring test on Key; for example, "dpi" matches "Print_DPI".
            dataview1.Filter = o => o is GTPtcConfigOption opt && opt.Key.ToUpper().Contains(filt.ToUpper());
            dataview2.Filter = o => o is GTPtcConfigOption opt && opt.Key.ToUpper().Contains(filt.ToUpper());
        }

        private bool NotEqualsFilter(object obj)
        {
            if (obj is not GTPtcConfigOption ent) return false;

            return !ent.IsEquals;
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs after the templates are applied, so the visual children exist. The `as` cast
            // yields null if the tree has a different shape, and the early return then skips
            // syncing.
            _svLeft = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(LeftProject, 0), 0) as ScrollViewer;
            _svRight = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(RightProject, 0), 0) as ScrollViewer;

            if (_svLeft == null || _svRight == null) return;

            // Scrolling one list calls ScrollToVerticalOffset on the other. Its ScrollChanged
            // fires back only while the offsets still differ.
            _svLeft.ScrollChanged += SvLeftScrollChanged;
            _svRight.ScrollChanged += SvRightScrollChanged;
        }

        private void ShowAll(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears the other two toggles, so the check marks match the filter now in force.
            Equals.IsChecked = false;
            NotEquals.IsChecked = false;
            LeftProject.Items.Filter = AllFilter;
            RightProject.Items.Filter = AllFilter;
        }

        private void ShowEquals(object sender, System.Windows.RoutedEventArgs e)
        {
            NotEquals.IsChecked = false;
            All.IsChecked = false;
            LeftProject.Items.Filter = EqualsFilter;
            RightProject.Items.Filter = EqualsFilter;
        }

        private void ShowNotEquals(object sender, System.Windows.RoutedEventArgs e)
        {
            Equals.IsChecked = false;
            All.IsChecked = false;
            LeftProject.Items.Filter = NotEqualsFilter;
            RightProject.Items.Filter = NotEqualsFilter;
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
