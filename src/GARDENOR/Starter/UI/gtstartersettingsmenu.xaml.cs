/*
 * Settings menu for the starter window, kept in step with application state through the messenger.
 * The constructor sets the starter view model as DataContext and registers for status, config and
 * support-visibility messages. It then applies the stored language and theme and runs the status
 * handler once, so the menu matches the current state from the start. Status and support changes
 * are applied to the controls on the UI thread. Visibility follows the AppContext state set and
 * the user's rights. Most click handlers send a messenger message, call static view model helpers,
 * or open a file, folder or process through the shell.
 */
namespace GARDENOR.Starter.UI;

using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Context;
using GARDENOR.Shared.UI;
using GARDENOR.ViewModel;
using global::Database.Model.Templates.System;
using global::Shared;
using global::Shared.AppStatus;
using global::Shared.DB.DTO;
using global::Shared.Enums.SUT;
using global::Shared.Messages;
using global::Shared.Messages.Impl;
using global::Shared.Threading;
using global::Shared.UI;
using global::Shared.Util;
using global::Shared.ViewModel;

public partial class GTStarterSettingsMenu : GTAbstractSettingsMenu
{
    #region Static Fields and Constants

    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    #endregion

    #region Fields

    /// <summary>
    /// Read only by OpenSyncLogFileCmd to get the sync log file name.
    /// </summary>
    private readonly System.Lazy<GTGlobals> _globals = Context.GTContextProvider.LazyLoadContext.Globals;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="GTStarterSettingsMenu" /> class.
    /// </summary>
    public GTStarterSettingsMenu(GTStarterMainViewModel mainVm)
    {
        // Must run first, because the following lines use named elements such as LangMenuItem and
        // Support that it creates.
        this.InitializeComponent();

        DataContext = mainVm;

        LangMenuItem.ItemsSource = GTAbstractGlobals.SelectableLangs;

        // The status and support handlers pass their control updates through CheckBeginInvokeOnUI
        // before they touch any control.
        GTMessenger.Register<GTAppStatusChangedMessage>(this, this.AfterAppStatusChanged);
        GTMessenger.Register<GTConfigChangeMessage>(this, this.AfterConfigChanged);
        GTMessenger.Register<GTShowSupport>(this, this.ShowSupport);

        // The ! only silences nullability warnings. If "lang" is absent, no language with a
        // non-null Key gets checked. If the theme value matches neither theme name, both theme
        // entries are left as they are.
        this.SetLangStates(this.StarterContext.Config.Get("lang")!);
        this.SetThemeStates(this.StarterContext.Config.Get("theme")!);

        // The handler ignores both arguments and reads AppContext itself, so passing nulls just
        // aligns the menu with the current status.
        this.AfterAppStatusChanged(null, null!);

        // Support is hidden only for an explicit Yes. A missing handler or env record gives null,
        // which is not Yes, so Support stays visible.
        Support.Visibility = this.ValidationContext.SystemEnvHandler?.GetSysEnv<IGTStandardSystemEnvs>()
            ?.DisableSupport == GTYesNo.Yes
            ? Visibility.Hidden
            : Visibility.Visible;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Fetched from the provider on every access; nothing is cached here.
    /// </summary>
    private GTAppContext AppContext => GTContextProvider.AppContext;

    #endregion

    #region Methods

    private void About(object sender, RoutedEventArgs e)
    {
        var about = new GTAbout(GTAppUtil.GetHelpFile("about.html"));

        GTMessenger.Send(
            new GTShowFlyout(
                GTShowFlyout.GTFlyoutPosition.Top,
                true,
                about,
                about.ShowBrowser));
    }

    /// <summary>
    /// Opens the sender's own context menu below it, with no horizontal offset and a 2-unit gap. A
    /// sender that is not a FrameworkElement, or that has no ContextMenu, is ignored.
    /// </summary>
    private void AddPresetButton_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not FrameworkElement mnu)
        {
            return;
        }

        if (mnu.ContextMenu is null)
        {
            return;
        }

        mnu.ContextMenu.IsOpen = true;
        mnu.ContextMenu.PlacementTarget = mnu;
        mnu.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
        mnu.ContextMenu.HorizontalOffset = 0d;
        mnu.ContextMenu.VerticalOffset = 2d;
    }

    /// <summary>
    /// Order matters: the construction state and the Borrow items are set first, then Local mode
    /// returns early, then the admin options are applied. While under construction,
    /// StartSynchronization is disabled.
    /// </summary>
    private void AfterAppStatusChanged(object recipient, GTAppStatusChangedMessage msg)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(
            () =>
                {
                    if (this.AppContext.AppStatus.Contains(GTAppStates.UnderConstruction))
                    {
                        this.UnderConstruction.IsChecked = true;
                        this.StartSynchronization.IsEnabled = false;
                    }
                    else
                    {
                        this.UnderConstruction.IsChecked = false;
                        this.StartSynchronization.IsEnabled = true;
                    }

                    if (this.AppContext.AppStatus.Contains(GTAppStates.Local))
                    {
                        this.ProjectConfig.Visibility = Visibility.Visible;
                        this.ProjectConfigSep.Visibility = Visibility.Visible;
                        this.StartSynchronization.Visibility = Visibility.Hidden;
                        this.PauseSyncSeparator.Visibility = Visibility.Hidden;
                        this.UnderConstruction.Visibility = Visibility.Hidden;
                    }

                    if (this.AppContext.AppStatus.Contains(GTAppStates.Borrow))
                    {
                        this.RetBorSep.Visibility = Visibility.Visible;
                        this.RetBorrowedLics.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.RetBorSep.Visibility = Visibility.Hidden;
                        this.RetBorrowedLics.Visibility = Visibility.Hidden;
                    }

                    // This return stops CheckAdminOptions from overriding the Local visibility set
                    // above, because it also sets ProjectConfig, PauseSyncSeparator and
                    // UnderConstruction.
                    if (this.AppContext.AppStatus.Contains(GTAppStates.Local))
                    {
                        return;
                    }

                    if (this.AppContext.AppStatus.Contains(GTAppStates.Network))
                    {
                        this.CheckAdminOptions();
                    }

                    var syncServers = this.SyncContext.GetSyncServer;

                    // The main server is picked by fallback. The first server with IsMain is used.
                    // If there is none, First throws and index 0 is used. If the list is empty or
                    // null, that throws too and a blank DTO is used. For example, servers [A, B]
                    // with neither marked main give A.
                    GTSyncServerDto mainServer;
                    try
                    {
                        mainServer = syncServers.First(x => x.IsMain);
                    }
                    catch
                    {
                        try
                        {
                            mainServer = syncServers[0];
                        }
                        catch
                        {
                            mainServer = new GTSyncServerDto();
                        }
                    }

                    // The null and Any checks short-circuit, so the blank fallback DTO never
                    // reaches CheckIsLocal. CheckAdminOptions may run twice here (Network plus a
                    // non-local main server), which is harmless because it only sets visibility.
                    if (syncServers is not null && syncServers.Any() && !GTRunModeHelper.CheckIsLocal(mainServer.TxtPath))
                    {
                        this.CheckAdminOptions();
                    }
                });
    }

    private void AfterConfigChanged(object recipient, GTConfigChangeMessage obj)
    {
        // Any key other than "lang" is treated as a theme change. SetThemeStates ignores unknown
        // values, so other keys leave the theme entries unchanged.
        if (obj.Key == "lang")
        {
            this.SetLangStates(obj.NewValue);
        }
        else
        {
            this.SetThemeStates(obj.NewValue);
        }

        // The sync button is enabled only when SyncEnabled is present and SyncRunning is absent.
        // For example, {SyncEnabled, SyncRunning} disables it, and {SyncEnabled} alone enables it.
        if (!this.AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) ||
            this.AppContext.AppStatus.Contains(GTAppStates.SyncRunning))
        {
            this.StartSynchronization.IsEnabled = false;
            return;
        }

        this.StartSynchronization.IsEnabled = true;
    }

    private void ChangeLang(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is MenuItem item)
        {
            // The Tag's string form is used as the language key. The language message below is
            // sent even when the source is not a MenuItem.
            GTAbstractMainViewModel.ChangeLang(item.Tag.ToString()!);
        }

        GTMessenger.Send<GTLangChangeMessage>();
    }

    private void ChangeTheme(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is MenuItem item)
        {
            // Passes the clicked item's Name, not its Tag, as the theme identifier.
            GTAbstractMainViewModel.ChangeTheme(item.Name);
        }
    }

    #region Methods

    /// <summary>
    /// CanEnterProjectConfigurator controls the configurator item and its separator. CanPauseSync
    /// controls the pause separator and the construction toggle.
    /// </summary>
    private void CheckAdminOptions()
    {
        this.ProjectConfig.Visibility = this.UserContext.UserRights.CanEnterProjectConfigurator
                                            ? Visibility.Visible
                                            : Visibility.Hidden;
        this.ProjectConfigSep.Visibility = this.UserContext.UserRights.CanEnterProjectConfigurator
                                               ? Visibility.Visible
                                               : Visibility.Hidden;

        this.PauseSyncSeparator.Visibility = this.UserContext.UserRights.CanPauseSync ? Visibility.Visible : Visibility.Hidden;
        this.UnderConstruction.Visibility = this.UserContext.UserRights.CanPauseSync
                                                ? Visibility.Visible
                                                : Visibility.Hidden;
    }

    #endregion

    private void ContextMenu_OnOpened(object sender, RoutedEventArgs e)
    {
        // Evaluated each time the menu opens, so the current AuthProvider from the database
        // decides whether the item shows.
        this.SwitchUserItem.Visibility = this.CanSwitchUser() ? Visibility.Visible : Visibility.Hidden;
    }

    private void CreoDebugMode(object sender, RoutedEventArgs e)
    {
        // Reads the entry's checked state after the click. The receivers of the message add or
        // remove the status.
        if (this.CreoDebugModeEntry.IsChecked)
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.CreoDebug, null));
        }
        else
        {
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.CreoDebug, null));
        }
    }

    private void ForceStartSynchronization(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send<GTForceSynchronizationMessage>();
    }

    /// <summary>
    /// The asynchronous leave is started but not awaited, so the file cleanup below runs right
    /// away. A failed delete is logged and swallowed.
    /// </summary>
    private void LeaveConstructionMode()
    {
        (DataContext as GTAbstractMainViewModel)?.LeaveConstructionModeAsync(this.UnderConstruction);

        if (File.Exists(Path.Combine(GTAppUtil.GetRootDir(), ".gitpause")))
        {
            try
            {
                File.Delete(Path.Combine(GTAppUtil.GetRootDir(), ".gitpause"));
            }
            catch (Exception ex)
            {
                Logger.Error("Can not delete .pitpause File");
                Logger.Debug(ex);
            }
        }
    }

    /// <summary>
    /// Using the preview event lets the view model see shortcuts before the menu handles the key. A
    /// DataContext that is not the starter view model is ignored.
    /// </summary>
    private void Menu_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (this.DataContext is not GTStarterMainViewModel vm)
        {
            return;
        }

        vm.ExecuteShortcut(e.Key);
    }

    private void OpenAdmin(object sender, RoutedEventArgs e)
    {
        Logger.Info("Starting with command {0} and args {1}", GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()), this.AppContext.CmdArgs.CommandArgsToString(false, 0) + " -gardenor:admin");

        // A paused sync carries over to the admin instance through -gardenor:noSync.
        var noSync = this.AppContext.AppStatus.Contains(GTAppStates.SyncPaused) ? "-gardenor:noSync" : string.Empty;

        // The new instance is started and not tracked, and this instance keeps running.
        System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo(GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()))
                {
                    // The admin instance gets the current arguments plus -gardenor:admin.
                    Arguments = this.AppContext.CmdArgs.CommandArgsToString(false, -1) + " -gardenor:admin "
                                + noSync
                });
    }

    /// <summary>
    /// The reference card PDF is opened by its shell association. If it is missing or cannot open,
    /// the path is logged and nothing is thrown.
    /// </summary>
    private void OpenHelp(object sender, RoutedEventArgs e)
    {
        var help = GTAppUtil.GetHelpFile("GARDENOR_Referencecard_StarterApp.pdf");

        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = help, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Logger.Info("Help not found {0}", help);
            Logger.Debug(ex);
        }
    }

    private void OpenLogFileCmd(object sender, RoutedEventArgs e)
    {
        // Opens the log file only if it exists; otherwise the click does nothing and logs nothing.
        if (File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName)))
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName);
            startInfo.UseShellExecute = true;
            System.Diagnostics.Process.Start(startInfo);
        }
    }

    private void OpenSupport(object sender, RoutedEventArgs e)
    {
        GTGenericMainViewModel.OpenHelpSystemCmd.Execute(default);
    }

    private void OpenSyncLogFileCmd(object sender, RoutedEventArgs e)
    {
        // Same as the log file handler, but uses the sync log name from globals.
        if (File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), this._globals.Value.SyncLogfileName)))
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), this._globals.Value.SyncLogfileName);
            startInfo.UseShellExecute = true;
            System.Diagnostics.Process.Start(startInfo);
        }
    }

    private void OpenUserHome(object sender, RoutedEventArgs e)
    {
        var startInfo = new System.Diagnostics.ProcessStartInfo();
        // The user home folder is passed to the shell, which opens it in the default file browser.
        startInfo.FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome());
        startInfo.UseShellExecute = true;
        System.Diagnostics.Process.Start(startInfo);
    }

    private void ResetWindowSize(object sender, RoutedEventArgs e)
    {
        // Restores the size stored in the HeightStarter and WidthStarter resources. FindResource
        // throws if a key is missing, and the cast needs a double resource.
        GTContextProvider.MainWindow.Height = (double)this.FindResource("HeightStarter");
        GTContextProvider.MainWindow.Width = (double)this.FindResource("WidthStarter");
    }

    private void ReturnBorrowedLics(object sender, RoutedEventArgs e)
    {
        GTMessenger.Send<GTReturnBorrowedLicenses>();
    }

    private void SetLangStates(string value)
    {
        foreach (var itm in GTAbstractGlobals.SelectableLangs)
        {
            // The match ignores case, so "EN" checks an item with Key "en" and unchecks every
            // other language.
            itm.IsChecked = string.Equals(itm.Key, value, StringComparison.OrdinalIgnoreCase);
        }
    }

    private void SetThemeStates(string value)
    {
        // Only the two known theme names change the entries. A value such as "Blue" leaves both
        // entries as they were.
        switch (value)
        {
            case "DarkTheme":
                this.LightThemeEntry.IsChecked = false;
                this.DarkThemeEntry.IsChecked = true;
                break;
            case "LightTheme":
                this.DarkThemeEntry.IsChecked = false;
                this.LightThemeEntry.IsChecked = true;
                break;
        }
    }

    private void ShowSupport(object recipient, GTShowSupport obj)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // Hidden keeps the item's layout space, unlike Collapsed.
            this.Support.Visibility = obj.Show ? Visibility.Visible : Visibility.Hidden;
        });
    }

    private void SwitchToUnderConstruction(object sender, RoutedEventArgs e)
    {
        // Without CanPauseSync the click neither enters nor leaves construction mode.
        if (!this.UserContext.UserRights.CanPauseSync)
        {
            return;
        }

        // IsChecked here is the toggle state after the click, so checked means the user asked to
        // enter construction mode.
        if (this.UnderConstruction.IsChecked)
        {
            EnterConstructionMode();
        }
        else
        {
            this.LeaveConstructionMode();
        }
    }

    #endregion

}
