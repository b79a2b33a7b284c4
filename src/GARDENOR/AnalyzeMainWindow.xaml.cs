/*
 * Hosts a MahApps window whose hamburger menu shows pages from a navigation frame held in
 * GTCompareNavigation. On initialization the window creates that frame and subscribes to its
 * Navigated event. After the first Loaded it opens the project information page and then
 * unsubscribes from Loaded. Menu clicks either navigate, remembering the item, or run the item's
 * command and restore the previous selection. Every completed navigation moves the page into the
 * menu content and syncs the selection and back button. Closing only hides the window, and the
 * finalizer detaches the Navigated handler on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using GARDENOR.Context;
using GARDENOR.Core;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Navigation;
using Shared.Threading;
using Shared.ViewModel;

namespace GARDENOR
{
    public partial class AnalyzeMainWindow : MetroWindow
    {
        private GTMenuItem _currentSelectedMenuItem;

        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;

        private GTAppContext AppContext => GTContextProvider.AppContext;

        /// <summary>
        /// Static, so each newly constructed window replaces the model and registry seen by any
        /// code reading them through the class.
        /// </summary>
        public static GTCreoInfoViewModel Model { get; private set; }

        public static GTProjectRegistry Registry { get; private set; }

        public AnalyzeMainWindow(GTCreoInfoViewModel model, GTProjectRegistry registry)
        {
            InitializeComponent();
            Width = 1120;
            Model = model;
            Registry = registry;

            // Admin status swaps in the config window style and shows the config header image
            // instead of the starter one.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                Style = (Style)FindResource("GTConfigWindowStyle");
                StarterWindowImage.Visibility = Visibility.Hidden;
                ConfigWindowImage.Visibility = Visibility.Visible;
            }

            BorderTop.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 62, 78, 104));

            // A minimized start is skipped in admin mode, where the window is centered instead.
            if (AppContext.AppStatus.Contains(GTAppStates.StartMinimized) && !AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                WindowState = WindowState.Minimized;
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.StartMinimized, null));
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        private void GoBack_OnClick(object sender, RoutedEventArgs e)
        {
            GTCompareNavigation.GoBack();
        }

        private void HamburgerMenuControl_OnItemInvoked(object sender, HamburgerMenuItemInvokedEventArgs e)
        {
            var item = e.InvokedItem as GTMenuItem;

            // A null or non-GTMenuItem item falls to the else branch, where the cast also gives
            // null and no command runs.
            if (item?.IsNavigation == true)
            {
                _currentSelectedMenuItem = item;
                GTCompareNavigation.Navigate(item.NavigationDestination, item);
            }
            else
            {
                var command = (item as HamburgerMenuItem)?.Command;

                if (command != null && command.CanExecute(""))
                {
                    command.Execute("");
                }

                // Command items must not stay selected, so selection returns to the last
                // navigation item (null before any menu navigation) and the options selection is
                // cleared.
                HamburgerMenuControl.SelectedItem = _currentSelectedMenuItem;
                HamburgerMenuControl.SelectedOptionsItem = null;
            }

            HamburgerMenuControl.IsPaneOpen = false;
        }

        private void MetroWindow_Initialized(object s, EventArgs e)
        {
            // The frame's own navigation UI is hidden because its content is shown through
            // HamburgerMenuControl.Content in SplitViewFrame_OnNavigated.
            GTCompareNavigation.Frame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
            GTCompareNavigation.Frame.Navigated += SplitViewFrame_OnNavigated;
            Loaded += NavigateStartPage;
        }

        private void NavigateStartPage(object sender, RoutedEventArgs e)
        {
            GTCompareNavigation.Navigate(new Uri("DApp/Definitions/ConfigValidation/UI/GTProjectInformation.xaml", UriKind.RelativeOrAbsolute), null);
            // Removing the handler keeps later Loaded events from sending the user back to the
            // start page.
            Loaded -= NavigateStartPage;
        }

        private void SplitViewFrame_OnNavigated(object sender, NavigationEventArgs e)
        {
            HamburgerMenuControl.Content = e.Content;

            // ExtraData is the menu item passed by HamburgerMenuControl_OnItemInvoked; when it is
            // null, as for the start page, the view model finds the item by URI.
            HamburgerMenuControl.SelectedItem =
                e.ExtraData ?? ((GTAnalyzeCreoMainViewModel)DataContext).GetItem(e.Uri);

            HamburgerMenuControl.SelectedOptionsItem =
                e.ExtraData ?? ((GTAnalyzeCreoMainViewModel)DataContext).GetOptionsItem(e.Uri);

            // The back button is shown only while the frame has journal history.
            GoBackButton.Visibility = GTCompareNavigation.Frame.CanGoBack ? Visibility.Visible : Visibility.Hidden;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled and the window is hidden, so it keeps its state and can be
            // shown again.
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Finalizers run off the UI thread, so unsubscription is dispatched there; any exception
        /// is swallowed, since an unhandled exception in a finalizer would end the process.
        /// </summary>
        ~AnalyzeMainWindow()
        {
            try
            {
                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            GTCompareNavigation.Frame.Navigated -= SplitViewFrame_OnNavigated;
                        }
                    );
            }
            catch
            {
            }
        }
    }
}
