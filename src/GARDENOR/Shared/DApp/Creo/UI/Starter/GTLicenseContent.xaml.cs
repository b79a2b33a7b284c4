/*
 * Code-behind for a licence panel bound to the model's LicenseViewModel. The constructor shows or
 * hides the borrow, server, free-licence and analysis controls according to user rights and model
 * flags. It also filters the server list down to the project's configured servers. The analysis
 * button opens a progress dialog whose work re-evaluates the project licence settings and walks
 * the semicolon-separated server list. For each server it requests licences from the matching
 * GTPtcLicServer and then, on the UI thread, recalculates counts, picks the licence panel and sets
 * the response time. A failure on one server is swallowed so the loop moves on to the next.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using LibGit2Sharp;
using MahApps.Metro.Controls;
using PostSharp.Patterns.Threading;
using Shared.Const;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using System.Diagnostics;
using System.Linq;
using Shared.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using GARDENOR.Shared.Messages;
using PostSharp.Patterns.Threading;
using Shared.Const;
using Shared.i18n;
using GARDENOR.Shared.DApp.Creo.UI;
using DataGrid = System.Windows.Controls.DataGrid;

namespace GARDENOR.Shared.DApp.Creo.UI.Starter
{
    /// <summary>
    /// Interaction logic for GTLicenseContent.xaml
    /// </summary>
    public partial class GTLicenseContent
    {
        private GTAppContext AppContext => GTContextProvider.AppContext;

        /// <summary>
        /// Both contexts are resolved on first access, not when the control is built.
        /// </summary>
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        private GTUserContext UserContext => _userContextLazy.Value;
        private GTValidationContext ValidationContext => _validationContextLazy.Value;

        private readonly GTCreoInfoViewModel _model;

        public GTLicenseContent(GTCreoInfoViewModel model)
        {
            InitializeComponent();
            DataContext = model.LicenseViewModel;

            // Hidden rather than Collapsed, so the button keeps its layout space when the user may
            // not borrow.
            BorrowButtton.Visibility = UserContext.UserRights.CanBorrowLicenses ? Visibility.Visible : Visibility.Hidden;
            if (UserContext.UserRights.CanSeeLicenses)
            {
                ServerPanel.Visibility = Visibility.Visible;
                // LicCalc decides whether the free-licence text and analysis button appear; when
                // off, any previous analysis text is cleared.
                if (model.LicCalc)
                {
                    FreeLicText.Visibility = Visibility.Visible;
                    LicAnalyzeButtton.Visibility = Visibility.Visible;
                }
                else
                {
                    FreeLicText.Visibility = Visibility.Hidden;
                    LicAnalyzeButtton.Visibility = Visibility.Hidden;
                    LastAnalyse.Text = string.Empty;
                }

                // Exactly one of the two licence panels is visible, chosen by the model's
                // GetUsedBy flag.
                if (model.GetUsedBy)
                {
                    LicPanel.Visibility = Visibility.Visible;
                    LicPanelWithoutTooltip.Visibility = Visibility.Hidden;
                }
                else
                {
                    LicPanel.Visibility = Visibility.Hidden;
                    LicPanelWithoutTooltip.Visibility = Visibility.Visible;
                }
            }
            else
            {
                ServerPanel.Visibility = Visibility.Hidden;
                LicPanel.Visibility = Visibility.Hidden;
                LicPanelWithoutTooltip.Visibility = Visibility.Hidden;
                FreeLicText.Visibility = Visibility.Hidden;
                LicAnalyzeButtton.Visibility = Visibility.Hidden;
                LastAnalyse.Text = string.Empty;
            }
            _model = model;
            
            // GetDefaultView returns null when SrvView has no ItemsSource, in which case no filter
            // is installed.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(SrvView.ItemsSource);
            

            if (view != null) view.Filter = FilterServer;

            FetchData();
        }

        public void FetchData()
        {
            // Server status is refreshed on the UI thread through the view model; nothing happens
            // if the DataContext is of another type.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                (DataContext as GARDENOR.ViewModel.GTLicenseContextViewModel)?.SetServerStatus());
        }

        private void Borrow(object sender, RoutedEventArgs e)
        {

            // Asks the shell to open a top flyout holding the borrow control built from the same
            // model.
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true,
                new GTBorrowLicenses(_model)));
        }



        /// <summary>
        /// The project is held weakly, so a collected project hides every server. Example:
        /// LicServers "SrvA;srvB" and a server named "SRVB" lowercases to "srvb", which is in the
        /// split list, so the server is shown.
        /// </summary>
        private bool FilterServer(object obj)
        {
            if (obj is not GTPtcLicServer ptcLicense) return false;
            _model.Prj.TryGetTarget(out var prj);

            if (prj == null) return false;
            return prj.App.LicServers is { } s && !s.IsEmpty() && prj.App.LicServers.ToLower().Split(';').Contains(ptcLicense.Name.ToLower());
        }

        // Lic Analyze Button
        private void LicAnalyze(object sender, RoutedEventArgs e)
        {
            // get project
            _model.Prj.TryGetTarget(out var prj);

            // Leaves without opening a dialog when the project is gone or has no servers
            // configured.
            if (prj == null) return;
            if (prj.App.LicServers.IsEmpty()) return;

            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.CreoLicAnalyze,
                GTLangUtil.GetTranslation("PTC_Lic_Analyze_Title"),
                GTLangUtil.GetTranslation("PTC_Lic_Analyze_Detail"),
                () =>
                {
                    GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        (DataContext as GARDENOR.ViewModel.GTLicenseContextViewModel)
                            ?.ClearLics(true);
                    });

                    // Re-evaluating refreshes the project's Features, which the model then takes
                    // over for later recalculation.
                    prj.App.EvaluateLicenseSettings();
                    _model.Features = prj.App.Features;

                    var servers = Ioc.Default.GetService<GTPtcLicServerViewModel>() ?? new GTPtcLicServerViewModel();
                    // Empty entries are dropped, so "a;;b;" yields two servers.
                    var s = prj.App.LicServers.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);



                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.CreoLicAnalyze,
                        GTLangUtil.GetTranslation("PTC_Lic_Analyze_Detail_Number",
                            s.Length), 0.0));

                    var count = 1;
                    // Each server's share of the progress bar; with 4 servers dd is 0.25, and the
                    // bar shows 0.25, 0.5, 0.75 and 1.0 before each request.
                    var dd = 1.0 / s.Length;
                    foreach (var srv in s)
                    {
                        // The watch is stopped inside the UI callback, so the elapsed time covers
                        // the request plus the wait for the dispatcher.
                        var srvWatch = Stopwatch.StartNew();
                        try
                        {
                            // First throws when no view-model server matches the name
                            // case-insensitively; the catch below skips that server, and since
                            // count is not incremented the next server reuses its number.
                            var server = servers.First(x => string.Equals(x.Name, srv, StringComparison.OrdinalIgnoreCase));

                            GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.CreoLicAnalyze,
                                GTLangUtil.GetTranslation("PTC_Lic_Analyze_Detail_Progress", count, s.Length,
                                    server.Name), count * dd));

                            // The FlexNet timeout comes from the Creo system environment settings
                            // and is passed in milliseconds.
                            var sysEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>();
                            server.RequestLicense(prj.App.BaseLics,
                                prj.App.Features,
                                prj.App.AppDefinition.Strategy.GetPfPlStatus(),
                                prj.App.GetLicResFile(),
                                sysEnv.TimeoutFlexServer.AsMilliseconds());

                            count++;

                            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                // Extension flags are read from the project's own system
                                // environment at the time the callback runs.
                                var licExt = prj.SysEnv.GetLicExtensions == GTYesNo.Yes;
                                var calLicExt = prj.SysEnv.CalLicExtensions == GTYesNo.Yes;

                                (DataContext as GARDENOR.ViewModel.GTLicenseContextViewModel)
                                    ?.CalcLics(server, _model.Features, licExt, calLicExt, ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>().DupGroup == GTYesNo.Yes, _model.IsBorrowed);

                                // The panel with user details is shown only when the GetUsedBy
                                // setting is Yes and at least one user is known; otherwise the
                                // plain panel is shown.
                                if (ValidationContext.SystemEnvHandler.GetSysEnv<IGTCreoSystemEnvs>().GetUsedBy == GTYesNo.Yes &&
                                    _model.LicenseViewModel.HasAnyUsers())
                                {
                                    LicPanel.Visibility = Visibility.Visible;
                                    LicPanelWithoutTooltip.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    LicPanel.Visibility = Visibility.Hidden;
                                    LicPanelWithoutTooltip.Visibility = Visibility.Visible;
                                }

                                srvWatch.Stop();
                                var debug = AppContext.CmdArgs.ContainsKey("gardenor:debug");
                                // Response time is shown only when started with the gardenor:debug
                                // argument.
                                server.ResponseTime = debug ? OptimalTimeFormat(srvWatch.Elapsed) : string.Empty;
                            });
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // Runs once after all servers, whether or not any of them succeeded.
                    GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                        (DataContext as GARDENOR.ViewModel.GTLicenseContextViewModel)
                        ?.LicMightChanged()
                    );

                    GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.CreoLicAnalyze));
                }));
        }



        /// <summary>
        /// Clears selection right away, so rows in the grid never stay selected.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as DataGrid)?.UnselectAllCells();
        }

        /// <summary>
        /// Only the minutes component is shown, not hours. Example: 62.5 s gives "1 min 2.500 sec"
        /// and 42 ms gives "0.042 sec".
        /// </summary>
        private string OptimalTimeFormat(TimeSpan srvWatchElapsed)
        {
            if (srvWatchElapsed.Minutes == 0) return $"{srvWatchElapsed.Seconds}.{srvWatchElapsed.Milliseconds:D3} sec";
            return $"{srvWatchElapsed.Minutes} min {srvWatchElapsed.Seconds}.{srvWatchElapsed.Milliseconds:D3} sec";
        }

        private void SearchModeConfig_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy of the wheel event is raised on Scrolii as a plain MouseWheelEvent, so the
            // outer scroll area scrolls instead of the inner control consuming the wheel.
            var eventArg =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = e.Source
                };

            // Marking the original handled stops the inner control from also scrolling.
            e.Handled = true;
            Scrolii?.RaiseEvent(eventArg);
        }
    }
}
