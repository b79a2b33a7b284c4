/*
 * Builds the navigation menu for a WPF shell window and maps a navigation URI back to the menu
 * entry that points at it. The constructor fills a static menu with two entries, each carrying an
 * SVG icon, a translated label and a relative XAML page URI, and sets the window title. GetItem
 * and GetOptionsItem then search the main and options menus by that URI.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using Shared.i18n;
using SVGImage.SVG;

namespace GARDENOR.ViewModel
{
    public class GTAnalyzeCreoMainViewModel
    {
        #region Properties

        public ObservableCollection<GTMenuItem> Menu {
            get { return AppMenu; }
        }
        
        public ObservableCollection<GTMenuItem> OptionsMenu
        {
            get { return AppOptionsMenu; }
        }

        public string WindowTitle { get; protected set; }

        #endregion Properties

        #region Data Members

        /// <summary>
        /// Both menus are static, so every instance reads and adds to the same two collections;
        /// each constructor run appends its entries again.
        /// </summary>
        private static readonly ObservableCollection<GTMenuItem> AppMenu = new();

        private static readonly ObservableCollection<GTMenuItem> AppOptionsMenu = new();

        #endregion Data Members

        #region Constructors

        public GTAnalyzeCreoMainViewModel(IDialogCoordinator dialogCoordinator)
        {
            // The menu entries and WindowTitle are set inside this delegate, so they stay unset
            // until it runs.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                #region Menu

                GTMenuItem projectInfo = new GTMenuItem()
                {
                    Icon = new SVGImage.SVG.SVGImage()
                    {
                        Source = "GARDENOR;component/Icons/gardenor_info_stroke.svg",
                        Width = 20,
                        Height = 20,
                        Margin = new Thickness(7, 0, 0, 0),
                        OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255),
                    },
                    Label = GTLangUtil.GetTranslation("Project_Information"),
                    NavigationDestination = new Uri("DApp/Definitions/ConfigValidation/UI/GTProjectInformation.xaml",UriKind.RelativeOrAbsolute),
                };
                AppMenu.Add(projectInfo);

                GTMenuItem compareProject = new GTMenuItem()
                {
                    Icon = new SVGImage.SVG.SVGImage()
                    {
                        Source = "GARDENOR;component/Icons/ContentDuplicate.svg",
                        Width = 20,
                        Height = 20,
                        OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255),
                    },                    
                    Label = GTLangUtil.GetTranslation("Compare_Projects"),
                    NavigationDestination = new Uri("DApp/Definitions/ConfigValidation/UI/GTProjectCompare.xaml", UriKind.RelativeOrAbsolute),
                };
                AppMenu.Add(compareProject);
                #endregion Menu

                // The title is the capitalized app system name followed by a fixed suffix.
                WindowTitle = GTAppUtil.GetAppSystemCapitalized() + " GENIUS TOOLS Starter App Config Analyzer";
            });
        }

        #endregion Constructors


        #region Protected Members

        /// <summary>
        /// One logger shared by every instance, named after the App type rather than this class.
        /// </summary>
        protected static readonly Logger Logger =
            LogManager.GetLogger(typeof(App).ToString());

        #endregion Protected Members

        #region Methods

        /// <summary>
        /// Returns null for a null URI; otherwise returns the first main-menu item whose
        /// NavigationDestination equals it, or null if none does.
        /// </summary>
        public object GetItem(object uri)
        {
            return uri == null
                ? null
                : Menu.FirstOrDefault(m => m.NavigationDestination.Equals(uri));
        }

        /// <summary>
        /// Searches OptionsMenu by URI with the same rules as GetItem.
        /// </summary>
        public object GetOptionsItem(object uri)
        {
            return uri == null
                ? null
                : OptionsMenu.FirstOrDefault(m => m.NavigationDestination.Equals(uri));
        }

        #endregion Methods
    }
}
