/*
 * Holds application-wide state for the starter or configuration variant of the app. This state
 * covers units, active groups, theme switching, AutoMapper configuration, telemetry, user messages
 * and the communication client and server. The constructor builds these objects and derives log
 * file names from whether the "gardenor:admin" command-line argument is present. Init loads
 * languages, and StartService starts the communication server separately.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Themes;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using GARDENOR.Comm;
using GARDENOR.Context;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Msg;
using GARDENOR._Telemetry;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace GARDENOR;

public class GTGlobals : GTAbstractGlobals
{
    /// <summary>
    /// Pack URIs of the light and dark theme resource dictionaries, handed to GTThemeSwitcher.
    /// </summary>
    private const string LightThemeXml = "pack://application:,,,/GARDENOR;component/Shared/Themes/LightThemeXml.xaml";
    private const string DarkThemeXml = "pack://application:,,,/GARDENOR;component/Shared/Themes/DarkThemeXml.xaml";

    private readonly IMapper _mapper;
    private CancellationTokenSource _cts;

    public string SyncLogfileName;

    public GTGlobals(GTAppContext appContext) {

        CurrentUnits = [];
        TelemetryProxy = new GTTelemetryProxy();

        _mapper = GTAutoMapperConfiguration.Configure();
        try {
            // If the theme switcher cannot be built, the error is swallowed and ThemeManager stays
            // unset.
            ThemeManager = new GTThemeSwitcher(LightThemeXml, DarkThemeXml);
        } catch {
            // ? empty
        }

        try {
            // The "gardenor:admin" argument selects the "conf" channel, otherwise "starter". A
            // failure is only logged, and StarterAppClient then stays null.
            StarterAppClient = new GTCommClient(appContext.CmdArgs.ContainsKey("gardenor:admin") ? "conf" : "starter");

        } catch (Exception ex) {
            Logger.Debug(ex);
        }

        // With the admin argument this gives "gardenor-conf-<system>.log", and the sync log adds
        // "-sync" before ".log".
        LogfileName = $"gardenor-{(appContext.CmdArgs.ContainsKey("gardenor:admin") ? "conf" : "starter")}-{GTAppUtil.GetAppSystem()}.log";
        SyncLogfileName = $"gardenor-{(appContext.CmdArgs.ContainsKey("gardenor:admin") ? "conf" : "starter")}-{GTAppUtil.GetAppSystem()}-sync.log";
        ActiveGroups = [];

        UserMsgService = new GTUserMessageService();
    }

    public List<GTActiveGroupItem> ActiveGroups { get; set; }
    public GTUnitObservableCollection CurrentUnits { get; }
    public string CurrentWindowsLang { get; internal set; }
    public bool HasAdvExtLic { get; set; }
    public bool HasMultiUnits { get; set; }
    public bool LastUnitsRead { get; set; } = false;
    public IMapper Mapper => _mapper;
    public bool ShowConfigPath => true;
    public GTCommClient StarterAppClient { get; private set; }
    public GTCommServerServiceHost StarterAppServer { get; private set; }

    // Telemetry
    public GTTelemetryProxy TelemetryProxy { get; set; }
    public GTUserMessageService UserMsgService { get; private set; }

    public void Init() {
        InitLangs();
    }

    /// <summary>
    /// Only the last entry in CurrentUnits counts. Units are in use when that entry's unit has a
    /// text config path. An empty collection or a null entry or unit gives false.
    /// </summary>
    public bool UseUnits() => CurrentUnits.Count > 0 && CurrentUnits[^1]?.Unit?.TxtConfigPath != null;

    /// <summary>
    /// The server is started without being awaited, so the catch only sees errors thrown before
    /// StartAsync returns its task. The token source is kept in _cts and is the one the server host
    /// receives.
    /// </summary>
    internal void StartService() {
        try {
            _cts = new CancellationTokenSource();
            StarterAppServer = new GTCommServerServiceHost(_cts);
            StarterAppServer.StartAsync(_cts.Token).ConfigureAwait(false);
        }
        catch {
            // empty
        }
    }
}
