/*
 * Hosts the application shell and connects app-wide messenger traffic to UI reactions. The
 * constructor picks the admin, minimized or centered start from command-line arguments and
 * restores the saved size. It defers the login flow until the first render: CheckSwitchToLocal
 * chooses between hotline login, a direct project load and ShowLoginAsync, and HandleLoginResult
 * branches on the auth response into loading projects, retrying, or falling back to the last saved
 * user. Navigation runs through the shared GTNavigation.Frame, whose Navigated event keeps the
 * hamburger menu selection in sync. Context objects are held as Lazy wrappers and resolved through
 * the properties.
 */
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using GARDENOR.Context;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.UI;
using GARDENOR.ViewModel;
using HtmlAgilityPack;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using PostSharp.Aspects;
using Shared;
using Shared.AppStatus;
using Shared.Const;
using Shared.Enums.SUT;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Navigation;
using Shared.Threading;
using Shared.Util;
using Shared.ViewModel;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Screen = System.Windows.Forms.Screen;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using GARDENOR.Configurator.UI;
using GARDENOR.Messages;
using GARDENOR.Shared.Messages;
using GARDENOR.Starter.UI;
using GARDENOR.ValidationContext;
using PostSharp.Patterns.Threading;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR
{
    /// <summary>
    ///     Interaktionslogik für MainWindow.xaml
    /// </summary>
    [DispatchedObject]
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Config keys shared by RestoreSizeFromConfig and SaveSizeChanged; the values are stored
        /// as strings and parsed back with double.Parse.
        /// </summary>
        private const string CustomHeight = "wnd_height";
        private const string CustomWidth = "wnd_width";
        private const string WindowStateKey = "wnd_state";
        /// <summary>
        /// The logger is named after the App type, so entries from this window appear under App's
        /// logger name.
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        private readonly GARDENOR.Context.GTAppContext _appContext;
        /// <summary>
        /// The Lazy wrappers are taken from GTContextProvider in the constructor; each context is
        /// obtained only when its property reads Value.
        /// </summary>
        private readonly Lazy<GARDENOR.ValidationContext.GTSutDatabaseContext> _dbSutContextLazy;
        private readonly Lazy<GTGlobals> _globalsLazy;
        private readonly Lazy<GARDENOR.ValidationContext.GTStarterContext> _starterContextLazy;
        private readonly Lazy<GARDENOR.ValidationContext.GTSyncContext> _syncContextLazy;
        private readonly Lazy<GARDENOR.ValidationContext.GTUserContext> _userContextLazy;
        private readonly Lazy<GARDENOR.ValidationContext.GTValidationContext> _validationContextLazy;

        /// <summary>
        /// Mirrors the Win32 GetDeviceCaps indices for the logical and the physical vertical
        /// resolution.
        /// </summary>
        public enum DeviceCap
        {
            Vertres = 10,
            Desktopvertres = 117
        }

        /// <summary>
        /// Unlike the other contexts, this one is not kept in a field and is looked up through the
        /// provider on every access.
        /// </summary>
        GARDENOR.ValidationContext.GTUserDatabaseContext DbContext => GTContextProvider.LazyLoadContext.UserDatabaseContext.Value;

        private GTGlobals Globals => _globalsLazy.Value;

        /// <summary>
        ///     Context for unit color and starter settings
        /// </summary>
        private GARDENOR.ValidationContext.GTStarterContext StarterContext => _starterContextLazy.Value;

        private GARDENOR.ValidationContext.GTSutDatabaseContext SutDbContext => _dbSutContextLazy.Value;

        /// <summary>
        ///     Context for get sync information
        /// </summary>
        private GARDENOR.ValidationContext.GTSyncContext SyncContext => _syncContextLazy.Value;

        private GARDENOR.ValidationContext.GTUserContext UserContext => _userContextLazy.Value;
        private GARDENOR.ValidationContext.GTValidationContext ValidationContext => _validationContextLazy.Value;

        public MainWindow(GARDENOR.Context.GTAppContext appContext)
        {
            // The wrappers must be assigned before RestoreSizeFromConfig runs, because it reads
            // StarterContext.
            _dbSutContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
            _globalsLazy =  GTContextProvider.LazyLoadContext.Globals;
            _starterContextLazy =  GTContextProvider.LazyLoadContext.StarterContext;
            _syncContextLazy =  GTContextProvider.LazyLoadContext.SyncContext;
            _userContextLazy =  GTContextProvider.LazyLoadContext.UserContext;
            _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

            _appContext = appContext;

            InitializeComponent();
            // Runs after InitializeComponent because its fallback sizes come from FindResource,
            // which needs the window's resources in place.
            RestoreSizeFromConfig();

            // Stores the window's base URI globally so other code can resolve relative resource
            // URIs.
            GTAbstractGlobals.BaseUri = BaseUriHelper.GetBaseUri(this);

            // The admin flag takes precedence over minimized; only a start with neither flag is
            // centered on screen.
            if (_appContext.CmdArgs.ContainsKey("gardenor:admin"))
            {
                Style = (Style) FindResource("GTConfigWindowStyle");
                StarterWindowImage.Visibility = Visibility.Collapsed;
                ConfigWindowImage.Visibility = Visibility.Visible;
            }
            else if (_appContext.CmdArgs.ContainsKey("gardenor:minimized"))
            {
                WindowState = WindowState.Minimized;
                // A minimized start clears the StartMinimized status once it has been applied.
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.StartMinimized));
            }

            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Login dialogs need a rendered owner window, so the flow starts on the first
            // ContentRendered, and CheckSwitchToLocal detaches itself afterwards.
            ContentRendered += CheckSwitchToLocal;

            // All registrations use this window as the recipient, so Unregister<T>(this) can
            // remove a single message type, as CheckReadonly does.
            GTMessenger.Register<GTShowFlyout>(this, ShowFlyout);
            GTMessenger.Register<GTAppStatusChangedMessage>(this, AfterAppStatusChanged);
            GTMessenger.Register<GTLangChangedMessage>(this, ReloadSettingsMenu);
            GTMessenger.Register<GTThemeChangedMessage>(this, ReloadSettingsMenu);
            GTMessenger.Register<GTShowAppInformation>(this, ShowAppInformation);

            GTMessenger.Register<GTShowReadOnly>(this, CheckReadonly);

            GTMessenger.Register<GTReLoginMessage>(this, ShowLogin);

            GTMessenger.Register<GTWindowStateMessage>(this, WindowStateChanged);

            // Builds the settings menu once at startup; afterwards the language and theme messages
            // rebuild it.
            ReloadSettingsMenu();
            Topmost = false;
        }

        // Placement for the popup
        public CustomPopupPlacement[] PlacementForPopup(Size popupSize, Size targetSize,
            Point offset)
        {
            // get statusbar
            var statusBar = FindChild<GTStatusBar>(this, "StatBar");

            // The X offset 48 * scaling - 48 is 0 at 100% scaling and 24 at 150%. The Y value is
            // the target height minus the popup height minus the scaled status bar height; for
            // example 800 - 300 - 30 * 1 = 470.
            float scaling = GetScalingFactor();

            // get left bottom on statusbar
            var st = statusBar?.TransformToAncestor(this)
                         .Transform(new Point(48 * scaling - 48, 0))
                     ?? TransformToAncestor(this)
                         .Transform(new Point(0, 0));

            // Without a status bar, the fallback is a height of 30 and the window origin as the
            // anchor.
            var placement1 = new CustomPopupPlacement(
                new Point(st.X, targetSize.Height - popupSize.Height -
                         (statusBar?.ActualHeight ?? 30) * scaling),
                PopupPrimaryAxis.Horizontal);

            // Only one candidate is offered, so WPF always uses this position.
            CustomPopupPlacement[] placements = { placement1 };
            return placements;
        }

        private void AfterAppStatusChanged(object recipient, GTAppStatusChangedMessage msg)
        {
            // Can be called from any thread; the brush work is marshalled onto the UI thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                SolidColorBrush standard = new(Color.FromArgb(255, 31, 50, 66));

                // The priority is UnderConstruction (yellow) over SyncDisabled (red) over the
                // standard color.
                SolidColorBrush statBordHot = _appContext.AppStatus.Contains(GTAppStates.SyncDisabled)
                    ? new SolidColorBrush(
                        Color.FromArgb(255, 255, 0, 26))
                    : standard;

                SolidColorBrush statBordAdm = _appContext.AppStatus.Contains(GTAppStates.UnderConstruction)
                    ? new SolidColorBrush(
                        Color.FromArgb(255, 255, 205, 54))
                    : statBordHot;


                BorderTop.BorderBrush = statBordAdm;
                // This is a reference comparison, so it is true only when neither status applied
                // and statBordAdm is still the standard instance.
                if (BorderTop.BorderBrush == standard)
                {
                    // Outside admin mode, the presence of a .gitpause file in the root directory
                    // raises the UnderConstruction status.
                    if(!_appContext.CmdArgs.ContainsKey("gardenor:admin") && File.Exists(Path.Combine(GTAppUtil.GetRootDir(), ".gitpause")))
                        GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
                    BorderTop.BorderThickness = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    // The 3px top border is visible only while a status color applies; in the
                    // standard case its thickness is zero.
                    BorderTop.BorderThickness = new Thickness(0, 3, 0, 0);
                }
            });
        }

        private void CheckReadonly(object recipient, GTShowReadOnly message)
        {
            // Runs on a separate thread so the 3-second wait does not block the UI thread.
            Thread readOnlyThread = new(() =>
            {
                Thread.Sleep(3000);

                try
                {
                    // The lock file's text and its creation time feed the locked-database message;
                    // read failures are logged and the thread continues.
                    ShowUserDbLocked(File.ReadAllText(GTAbstractDataBase.DbLockFile), new FileInfo(GTAbstractDataBase.DbLockFile).CreationTime);
                }
                catch (IOException exception)
                {
                    Logger.Warn(exception);
                }
                // Unregisters after the first attempt, so later GTShowReadOnly messages are
                // ignored.
                GTMessenger.Unregister<GTShowReadOnly>(this);
            });

            readOnlyThread.Start();
        }

        private void CheckSwitchToLocal(object sender, EventArgs e)
        {
            // With the hotline argument, hotline login always runs. Otherwise an auth provider of
            // exactly "Windows User" skips login, and any other provider shows the login flow.
            // System env id 1 is read from the SUT database.
            if (_appContext.CmdArgs.ContainsKey("gardenor:hotline"))
                ShowHotlineLoginAsync().ConfigureAwait(true);
            else if (SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L).AuthProvider == "Windows User")
                LoadProjects();
            else
                ShowLoginAsync().ConfigureAwait(true);

            // Detaches so the login flow runs only on the first render.
            ContentRendered -= CheckSwitchToLocal;
        }

        private static T FindChild<T>(DependencyObject parent, string childName)
        where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null) return null;

            // Search is depth-first: children that are not T are searched recursively, and the
            // first match stops the loop.
            T foundChild = null;

            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                // A T child whose name does not match is skipped without searching its own
                // children. With an empty name, the first T found is returned. The method returns
                // null when nothing matches.
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (child is not T)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is not FrameworkElement frameworkElement || frameworkElement.Name != childName)
                        // If the child's name is not matching, move on to the next one
                        continue;

                    // If the child's name is matching
                    foundChild = (T) child;
                    break;
                }
                else
                {
                    // If the child's name is not set for search, it means only the first found child should be returned
                    foundChild = (T) child;
                    break;
                }
            }

            return foundChild;
        }

        private static float GetScalingFactor()
        {
            // Divides the primary screen's pixel width (WinForms) by WPF's device-independent
            // width; for example 1920 / 1280 = 1.5 at 150%. If PrimaryScreen is null, the fallback
            // makes the ratio 1.
            int w = Screen.PrimaryScreen?.Bounds.Width ?? (int)SystemParameters.PrimaryScreenWidth;
            var systemScalingFactor = w / SystemParameters.PrimaryScreenWidth;

            return (float) systemScalingFactor;
        }

        private void GoBack_OnClick(object sender, RoutedEventArgs e)
        {
            GTNavigation.GoBack();
        }

        private void HamburgerMenuControl_OnItemInvoked(object sender, RoutedEventArgs e)
        {
            // This overload handles clicks on templated buttons, whose DataContext carries the
            // menu item.
            GTMenuItem ? item = (e.OriginalSource as Button)?.DataContext as GTMenuItem;

            // Only items flagged IsNavigation navigate; the item is passed as ExtraData so
            // SplitViewFrame_OnNavigated can select it directly.
            if (item?.IsNavigation == true)
                GTNavigation.Navigate(item.NavigationDestination, item);

            // Clearing the options index stops an options item from staying highlighted; the pane
            // then closes after each invoke.
            HamburgerMenuControl.SelectedOptionsIndex = -1;
            HamburgerMenuControl.IsPaneOpen = false;
        }

        private void HamburgerMenuControl_OnItemInvoked(object sender, HamburgerMenuItemInvokedEventArgs e)
        {
            GTMenuItem ? item = e.InvokedItem as GTMenuItem;

            if (item?.IsNavigation == true)
                GTNavigation.Navigate(item.NavigationDestination, item);

            HamburgerMenuControl.SelectedOptionsIndex = -1;

            // After an options item is invoked, the main selection is restored from the sender's
            // index, or 0 if the sender is not a HamburgerMenu.
            if (e.IsItemOptions)
                HamburgerMenuControl.SelectedIndex = (sender as HamburgerMenu)?.SelectedIndex ?? 0;

            HamburgerMenuControl.IsPaneOpen = false;
        }

        private async Task HandleLoginResult(string userName, string pwd, bool cancelIsQuit)
        {
            // The requester is stored on ValidationContext before the login runs.
            ValidationContext.CustomAuthRequester = new GTCustomAuthRequester(userName, pwd);

            string response = ValidationContext.CustomAuthRequester.ExecuteLogin();

            // Closes the progress dialog opened by the SSO path before branching on the result.
            GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Login));

            // Response "1" is success, "0" is a wrong password and "2" is an unknown user; any
            // other text is shown in a general error.
            switch (response)
            {
                case "1":

                    // The stored name prefers the current user's name after login and falls back
                    // to the typed name.
                    GTAppUtil.SetUserName(UserContext.CurrentUser?.Name ?? userName);
                    GTAppUtil.SetPasswordEncrypted(pwd);

                    DbContext.Db.SaveLastUsedUser(userName, true);

                    GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        LoadProjects();
                        // cancelIsQuit is false for a re-login, in which case
                        // GTLoadProjectsMessage is also sent so that projects reload.
                        if (!cancelIsQuit) GTMessenger.Send(new GTLoadProjectsMessage());
                    });
                    break;
                case "0":

                    // On a wrong password the SUT database is copied from the main database before
                    // the login dialog is shown again.
                    SutDbContext.Db.CopyDbFromMain();
                    await PasswordWrongAsync(cancelIsQuit);

                    break;
                //User not found
                case "2":
                    await UseLastUser(userName, cancelIsQuit);
                    break;

                default:
                    // At startup (cancelIsQuit true) an unknown failure ends the app after the
                    // error dialog.
                    await GTDispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        await DialogManager.ShowMessageAsync(this, Const.Global_Error.Translate(),
                            Const.Login_Failed_General.Translate(response), MessageDialogStyle.Affirmative,
                            new() { ColorScheme = MetroDialogColorScheme.Theme });

                        if (cancelIsQuit) GTMessenger.Send(new GTShutdownMessage());
                    });
                    break;
            }
        }

        private static void LoadProjects()
        {
            // Loading projects consists only of this broadcast; its subscribers do the actual
            // work.
            GTMessenger.Send(new GTWindowRenderedMessage());
        }

        private void MetroWindow_Initialized(object s, EventArgs e)
        {
            // The shared frame hides its own navigation UI and becomes the hamburger menu's
            // content; SplitViewFrame_OnNavigated later replaces the content with each page.
            GTNavigation.Frame = new() {NavigationUIVisibility = NavigationUIVisibility.Hidden};
            GTNavigation.Frame.Navigated += SplitViewFrame_OnNavigated;
            HamburgerMenuControl.Content = GTNavigation.Frame;

            string[] arguments = Environment.GetCommandLineArgs();
            // Admin mode gets no start page; otherwise the user client page loads once the window
            // is Loaded.
            if (!_appContext.CmdArgs.ContainsKey("gardenor:admin"))
                Loaded += NavigateAppStartPage;
        }

        private void NavigateAppStartPage(object sender, RoutedEventArgs e)
        {
            GTNavigation.Navigate(new("Starter/UI/GTUserClient.xaml", UriKind.RelativeOrAbsolute));
            // Detaches so the start page navigation happens only once.
            Loaded -= NavigateAppStartPage;
        }

        private void OpenAdminSettingsMenu(GTAdminSettingsMenu itemUi)
        {
            // Opens the item's context menu as a custom-placed popup positioned by
            // PlacementForPopup and keeps it open after the mouse leaves. A menu without a
            // ContextMenu is ignored.
            MenuItem menu = itemUi.MenuItem;
            if (menu.ContextMenu == null) return;

            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.HasDropShadow = false;
            menu.ContextMenu.HorizontalOffset = 0;
            menu.ContextMenu.VerticalOffset = 0;
            menu.ContextMenu.Placement = PlacementMode.Custom;
            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.CustomPopupPlacementCallback = PlacementForPopup;
            menu.ContextMenu.IsOpen = true;
            menu.ContextMenu.StaysOpen = true;
        }

        private void OpenUserMenu(GTUserMenuItem i)
        {
            // Works the same way as OpenAdminSettingsMenu, but for the Menu of a user item.
            System.Windows.Controls.Menu ? menu = i.MenuItem;
            if (menu.ContextMenu == null) return;

            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.HasDropShadow = false;
            menu.ContextMenu.HorizontalOffset = 0;
            menu.ContextMenu.VerticalOffset = 0;
            menu.ContextMenu.Placement = PlacementMode.Custom;
            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.CustomPopupPlacementCallback = PlacementForPopup;
            menu.ContextMenu.IsOpen = true;
            menu.ContextMenu.StaysOpen = true;
        }

        private void OpenUserSettingsMenu(GTStarterSettingsMenu itemUi)
        {
            // Works the same way as OpenAdminSettingsMenu, for the starter settings item.
            MenuItem menu = itemUi.MenuItem;
            if (menu.ContextMenu == null) return;

            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.HasDropShadow = false;
            menu.ContextMenu.HorizontalOffset = 0;
            menu.ContextMenu.VerticalOffset = 0;
            menu.ContextMenu.Placement = PlacementMode.Custom;
            menu.ContextMenu.CustomPopupPlacementCallback = PlacementForPopup;
            menu.ContextMenu.PlacementTarget = this;
            menu.ContextMenu.IsOpen = true;
            menu.ContextMenu.StaysOpen = true;
        }

        private async Task PasswordHotlineWrongAsync()
        {
            MetroDialogSettings settings = new() {ColorScheme = MetroDialogColorScheme.Theme};

            // After a failed hotline login, the hotline status and flag are cleared and startup
            // continues as a normal project load.
            await DialogManager.ShowMessageAsync(this, "Unauthorized", "Switch back to normal",
                MessageDialogStyle.Affirmative, settings);

            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.Hotline));

            GTAbstractGlobals.IsHotlineMode = false;

            LoadProjects();
        }

        private async Task PasswordWrongAsync(bool cancelIsQuit)
        {
            MetroDialogSettings settings = new() {ColorScheme = MetroDialogColorScheme.Theme};

            await DialogManager.ShowMessageAsync(this, Const.Login_Failed_Title.Translate(),
                Const.Login_Failed_WrongUsernamePw.Translate(),
                MessageDialogStyle.Affirmative, settings);

            // Shows the login again with the same cancelIsQuit, so wrong passwords repeat until
            // success or cancel.
            await ShowLoginAsync(cancelIsQuit);
        }

        private static void PrepareHotlineMode()
        {
            // Marks the app as being in hotline mode and switches to the default theme.
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.Hotline));

            Logger.Info("Setting hotline theme");

            GTAbstractGlobals.ThemeManager.SetDefaultTheme();
        }

        private void ReloadSettingsMenu(object recipient, GTThemeChangedMessage obj)
        {
            ReloadSettingsMenu();
        }

        private void ReloadSettingsMenu(object recipient, GTLangChangedMessage obj)
        {
            ReloadSettingsMenu();
        }

        private void ReloadSettingsMenu()
        {
            //if the theme changes before starting the application
            //the content will be loaded but the UI thread will not be existing yet
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
            if (_appContext.AppStatus.Contains(GTAppStates.Admin))
            {
                // If the registered main view model is not the admin one, no menu is added.
                GTAdminMainViewModel ? adminMainViewModel = Ioc.Default.GetService<GTAbstractMainViewModel>() as GTAdminMainViewModel;
                if (adminMainViewModel == null) return;

                // A new settings entry is built on each call, with label keys stored so that the
                // text can be retranslated.
                adminMainViewModel.AddSettingMenu(new() {Tag = "SettingsMenu",
                    Icon = new SVGImage.SVG.SVGImage
                        {Source = "GARDENOR;component/Icons/gardenor_menu_settings_stroke.svg",
                            Width = 20,
                            Height = 20,
                            OverrideColor = Color.FromRgb(255, 255, 255)},
                    Label = Const.Menu_Settings.Translate(),
                    ToolTip = Const.Menu_Settings_Tooltip.Translate(),
                    LabelLangKey = Const.Menu_Settings,
                    ToolTipLangKey = Const.Menu_Settings_Tooltip,
                    Ui = new GTAdminSettingsMenu(adminMainViewModel)});
                }
                else
                {
                   // DisableSupport values No and Inherit show support; any other value hides it.
                   bool showSupport = ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().DisableSupport switch
                    {
                        GTYesNo.No => true,
                        GTYesNo.Inherit => true,
                        _ => false
                    };
                   GTMessenger.Send(new GTShowSupport(showSupport));

                    // A fresh settings control replaces the Personalize content on every reload.
                    Personalize.Content = new GTStarterUnitSettings();
                }
            });
        }

        /// <summary>
        ///     Restore size from config
        /// </summary>
        private void RestoreSizeFromConfig()
        {
            // A missing or unparsable value throws, and the empty catch keeps the XAML default
            // size.
            try
            {
                double customHeight = double.Parse(StarterContext.Config.Get(CustomHeight, null));
                double customWidth = double.Parse(StarterContext.Config.Get(CustomWidth, null));

                Logger.Info("Custom height: {0}   custom width: {1}", customHeight, customWidth);

                // Sizes below 50 are treated as invalid and ignored.
                if (customHeight < 50 || customWidth < 50) return;

                // Starting from the saved values and lowering to each screen's working area gives
                // the smallest bound; custom > smallest therefore means some screen is smaller
                // than the saved size.
                var smallestHeigt = (int) customHeight;
                var smallestWidth = (int) customWidth;

                foreach (Screen ? s in Screen.AllScreens)
                {
                    if (s.WorkingArea.Width < smallestWidth) smallestWidth = s.WorkingArea.Width;
                    if (s.WorkingArea.Height < smallestHeigt) smallestHeigt = s.WorkingArea.Height;
                }

                // Example: saved 1200x2000 with working areas 1920x1040 and 2560x1400 gives
                // smallest 1040x1920; both exceed, so the window maximizes. A saved Maximized
                // state also maximizes.
                if (customHeight > smallestHeigt && customWidth > smallestWidth ||
                    StarterContext.Config.Get(WindowStateKey, null) == WindowState.Maximized.ToString())
                    WindowState = WindowState.Maximized;

                // Each dimension that exceeds the bound falls back to the HeightConfig or
                // WidthConfig resource on its own.
                if (customHeight > smallestHeigt)
                    customHeight = (double) FindResource("HeightConfig");

                if (customWidth > smallestWidth)
                    customWidth = (double) FindResource("WidthConfig");

                Height = customHeight;
                Width = customWidth;
            }
            catch (Exception)
            {
            }
        }

        private void SaveSizeChanged(object sender, SizeChangedEventArgs ?e)
        {
            // The state is written on every size change, and restoring it can later force
            // Maximized.
            StarterContext.Config.Set(WindowStateKey, WindowState.ToString());

            // Sizes of 50 or less are removed rather than saved, matching the check that rejects
            // values below 50 on restore.
            if (ActualHeight > 50)
                StarterContext.Config.Set(CustomHeight, ActualHeight.ToString());
            else
                StarterContext.Config.Remove(CustomHeight);

            if (ActualWidth > 50)
                StarterContext.Config.Set(CustomWidth, ActualWidth.ToString());
            else
                StarterContext.Config.Remove(CustomWidth);
        }

        private void ShowAppInformation(object recipient, GTShowAppInformation ?msg)
        {
            // Does nothing until ShowFlyout has put content into the right flyout.
            if (FlyInContentRight.Content == null) return;
            FlyoutRight.IsOpen = msg.Show;

            // The tab control must be the Content of the user control placed in the flyout;
            // otherwise no tab is selected.
            MetroAnimatedSingleRowTabControl ? tab = (FlyInContentRight.Content as UserControl)?.Content as MetroAnimatedSingleRowTabControl;
            if (tab == null) return;

            var tabHeader = tab.FindChildren<MetroTabItem>(false).ToList();

            // Selects only the tab at index msg.Tab; an index out of range deselects all tabs.
            for (var i = 0; i < tabHeader.Count; i++) tabHeader[i].IsSelected = i == msg.Tab;
        }

        private void ShowFlyout(object recipient, GTShowFlyout msg)
        {
            switch (msg.Position)
            {
                case GTShowFlyout.GTFlyoutPosition.Top:
                    // The top flyout takes both its content and its open state from the message.
                    FlyInContentTop.Content = msg.Content;
                    FlyoutTop.IsOpen = msg.Show;
                    break;
                case GTShowFlyout.GTFlyoutPosition.Right:
                    FlyInContentRight.Content = msg.InformationUi;
                    // The right flyout only changes open state when its content is cleared;
                    // opening it with content happens through ShowAppInformation.
                    if (msg.InformationUi == null) FlyoutRight.IsOpen = msg.Show;
                    break;
            }

            // PostLoad runs after either position has been handled, and also when the position
            // matches neither case.
            msg.PostLoad?.Invoke();
        }

        private async Task ShowHotlineLoginAsync()
        {
            // Returns null on cancel, which also takes the failure path below.
            LoginDialogData ? response = await DialogManager.ShowLoginAsync(this, "Login", "Data to login", new()
            {
                ColorScheme = MetroDialogOptions.ColorScheme,
                DialogResultOnCancel = MessageDialogResult.Canceled,
                InitialUsername = string.Empty,
                EnablePasswordPreview = false,
                OwnerCanCloseWithDialog = true,
                RememberCheckBoxVisibility = Visibility.Collapsed,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                UsernameCharacterCasing = CharacterCasing.Normal
            });

            // Only the fixed hotline credentials enable hotline mode; any other input goes to
            // PasswordHotlineWrongAsync.
            if (response?.Username == "Hotline" && response.Password == "<hotline-password>")
            {
                PrepareHotlineMode();
                LoadProjects();
            }
            else
            {
                await PasswordHotlineWrongAsync();
            }
        }

        private void ShowLogin(object recipient, GTReLoginMessage message)
        {
            ShowLoginAsync(false);
        }

        private async Task ShowLoginAsync(bool cancelIsQuit = true)
        {
            // An auth provider containing "SSO" skips the dialog and logs in as the Windows user
            // with an empty password from within a progress dialog.
            if (SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L).AuthProvider.Contains("SSO"))
            {
                GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.Login,
                    Const.Login_Title.Translate(),
                    Const.Login_Text_Sso.Translate(),
                    async () => await HandleLoginResult(Environment.UserName, "", cancelIsQuit)));

                return;
            }

            // The negative button is labelled Cancel; a cancelled dialog returns null.
            LoginDialogData ? response = await DialogManager.ShowLoginAsync(this, Const.Login_Title.Translate(),
                Const.Login_Text.Translate(),
                new() {
                ColorScheme = MetroDialogOptions.ColorScheme,
                DialogResultOnCancel = MessageDialogResult.Canceled,
                InitialUsername = string.Empty,
                EnablePasswordPreview = false,
                OwnerCanCloseWithDialog = true,
                RememberCheckBoxVisibility = Visibility.Collapsed,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                UsernameCharacterCasing = CharacterCasing.Normal,
                NegativeButtonVisibility = Visibility.Visible,
                NegativeButtonText = Const.Global_Cancel.Translate()});

            //User canceled login
            if (response == null)
            {
                // At startup a cancel shuts the app down; on a re-login it just closes the dialog.
                if (cancelIsQuit) GTMessenger.Send(new GTShutdownMessage());

                return;
            }

            await HandleLoginResult(response.Username, response.Password, cancelIsQuit);
        }

        /// <summary>
        ///     Show DB was locked information
        /// </summary>
        /// <param name="readAllText"></param>
        /// <param name="creationTime"></param>
        private static void ShowUserDbLocked(string readAllText, System.DateTime creationTime)
        {
            // The lock file text is split on '@'; for "a@b" the message arguments are "a", "b" and
            // the creation time.
            var responeLoginData = readAllText.Split('@');
            object [] ownerData =  new object[3];

            // If there are fewer than two parts, the index error is swallowed and the remaining
            // slots stay null.
            try
            {
                ownerData[0] = responeLoginData[0];
                ownerData[1] = responeLoginData[1];
                ownerData[2] = creationTime;
            }
            catch (Exception)
            {
            }

            GTMessenger.Send(new GTAskUserMessage("Database_Locked", "Database_Was_Locked",
                new object[]{}, ownerData,
                MessageDialogStyle.Affirmative, null, GTAskUserMessage.OkCancelDialogSettings));
        }

        private void ShowUserMenu(object sender, RoutedEventArgs e)
        {
            // Marks the event handled so the click does not propagate further.
            e.Handled = true;

            IGTMenuHasUi ? item = (e.OriginalSource as Button)?.DataContext as IGTMenuHasUi;
            if (item == null) return;

            // The Ui types are checked in turn; each matching type opens its own menu.
            if (item.Ui is GTUserMenuItem i1) OpenUserMenu(i1);

            if (item.Ui is GTStarterSettingsMenu i2) OpenUserSettingsMenu(i2);

            if (item.Ui is GTAdminSettingsMenu i3) OpenAdminSettingsMenu(i3);
        }

        private void SplitViewFrame_OnNavigated(object sender, NavigationEventArgs e)
        {
            try
            {
                HamburgerMenuControl.Content = e.Content;
                // ExtraData holds the menu item passed by the menu handlers; other navigations
                // look the item up by URI on the main view model. A DataContext that is not the
                // view model throws, and the error is logged.
                HamburgerMenuControl.SelectedItem = e.ExtraData ?? ((GTAbstractMainViewModel) DataContext).GetItem(e.Uri);
                HamburgerMenuControl.SelectedOptionsItem =
                    e.ExtraData ?? ((GTAbstractMainViewModel) DataContext).GetOptionsItem(e.Uri);
                // The back button appears only when the frame has history.
                GoBackButton.Visibility =
                    GTNavigation.Frame.CanGoBack ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private void ToolTip_OnOpened(object sender, RoutedEventArgs e)
        {
            if ((sender as GTToolTip) is not { } customToolTip) return;

            // A tooltip hosted in a Grid shows only while the mouse is over that grid; any other
            // tooltip shows only while the window is active.
            if (((customToolTip.TemplatedParent as ContentPresenter)?.Parent as Grid) is { } grid)
                customToolTip.Visibility = grid.IsMouseOver ? Visibility.Visible : Visibility.Collapsed;
            else
                customToolTip.Visibility = MainWnd.IsActive ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The Dispatched attribute from PostSharp runs the method on the window's dispatcher
        /// thread, which the dialogs need.
        /// </summary>
        [Dispatched]
        private async Task UseLastUser(string loginName, bool cancelIsQuit)
        {
            MetroDialogSettings settings = new() {ColorScheme = MetroDialogColorScheme.Theme};
            var lastUser = DbContext.Db.GetLastUser()?.UserName;

            // Without a saved last user there is no fallback, so an offline error is shown and the
            // login repeats.
            if (lastUser == null)
            {
                await DialogManager.ShowMessageAsync(this, Const.Global_Error.Translate(),
                    Const.Login_Failed_General.Translate(Const.Login_Error_Offline.Translate()),
                    MessageDialogStyle.Affirmative,
                    settings);

                await ShowLoginAsync(cancelIsQuit);

                return;
            }

            if (string.Equals(loginName, lastUser))
            {
                // When the typed name matches the last user, only an OK button is offered, and
                // confirming signs in as that user without verification.
                var result = await DialogManager.ShowMessageAsync(this, Const.Global_Error.Translate(),
                    Const.Login_Failed_UseLastUser.Translate(lastUser),
                    MessageDialogStyle.Affirmative,
                    settings);
                if (result == MessageDialogResult.Affirmative)
                {
                    GTAppUtil.SetUserName(lastUser);
                    LoadProjects();
                }
                else
                {
                    await ShowLoginAsync(cancelIsQuit);
                }
            }
            else
            {
                // For a different name the user chooses between continuing as the last user and
                // retrying the login.
                var result = await DialogManager.ShowMessageAsync(this, Const.Global_Error.Translate(),
                    Const.Login_Failed_UseLastUser_Continue.Translate(lastUser),
                    MessageDialogStyle.AffirmativeAndNegative,
                    settings);

                if (result == MessageDialogResult.Affirmative)
                {
                    GTAppUtil.SetUserName(lastUser);
                    LoadProjects();
                }
                else
                {
                    await ShowLoginAsync(cancelIsQuit);
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled here; the app ends only through GTShutdownMessage.
            e.Cancel = true;

            // A normal close in non-admin mode minimizes the window instead. A second close while
            // it is minimized, admin mode, or the inneose509 argument "true" shuts the app down.
            if (!_appContext.AppStatus.Contains(GTAppStates.Admin) && WindowState != WindowState.Minimized && _appContext.CmdArgs.GetCmdArg("gardenor:inneose509") != "true")
            {
                WindowState = WindowState.Minimized;
                return;
            }

            GTMessenger.Send(new GTShutdownMessage());
        }

        private void WindowStateChanged(object recipient, GTWindowStateMessage message)
        {
            // Only messages without a State restore the window; messages that carry a State are
            // ignored.
            if (message.State is not null) return;

            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;

            //Hack to focus message box when hide or show
            Topmost = true;
            // Toggling Topmost on and off brings the window to the front without leaving it pinned
            // above others.
            Topmost = false;
        }
    }
}
