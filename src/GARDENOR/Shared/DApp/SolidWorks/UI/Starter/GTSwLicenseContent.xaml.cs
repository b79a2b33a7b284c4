using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using Database.Model.Templates.System;
using Database.Model.System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.DApp.SolidWorks.License.Data;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using GARDENOR.Shared.Messages;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared;
using Shared.Const;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using Shared.Messages;

namespace GARDENOR.Shared.DApp.SolidWorks.UI.Starter {
  /// <summary>
  /// Interaction logic for GTSwLicenseContent.xaml
  /// </summary>
  public partial class GTSwLicenseContent : UserControl {
    private readonly GTSolidWorksInfoViewModel _model;

    private GTAppContext AppContext => GTContextProvider.AppContext;
    private GTUserContext UserContext => _userContextLazy.Value;
    private GTValidationContext ValidationContext => _validationContextLazy.Value;

    private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
    private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    /// <summary>
    /// Visibility is set once here from the user's rights and model flags; without CanSeeLicenses
    /// every license panel and the analyze button stay collapsed.
    /// </summary>
    public GTSwLicenseContent( GTSolidWorksInfoViewModel model ) {
      InitializeComponent();
      DataContext = model.LicenseViewModel;
      BorrowButtton.Visibility = UserContext.UserRights.CanBorrowLicenses
        ? Visibility.Visible
        : Visibility.Collapsed;


      if ( UserContext.UserRights.CanSeeLicenses ) {
        ServerPanel.Visibility = Visibility.Visible;

        if ( model.LicCalc ) {
          FreeLicText.Visibility = Visibility.Visible;
          LicAnalyzeButtton.Visibility = Visibility.Visible;
        } else {
          FreeLicText.Visibility = Visibility.Collapsed;
          LicAnalyzeButtton.Visibility = Visibility.Collapsed;
          LastAnalyse.Text = string.Empty;
        }

        if ( model.GetUsedBy ) {
          LicPanel.Visibility = Visibility.Visible;
          LicPanelWithoutTooltip.Visibility = Visibility.Collapsed;
        } else {
          LicPanel.Visibility = Visibility.Collapsed;
          LicPanelWithoutTooltip.Visibility = Visibility.Visible;
        }
      } else {
        ServerPanel.Visibility = Visibility.Collapsed;
        LicPanel.Visibility = Visibility.Collapsed;
        LicPanelWithoutTooltip.Visibility = Visibility.Collapsed;
        FreeLicText.Visibility = Visibility.Collapsed;
        LicAnalyzeButtton.Visibility = Visibility.Collapsed;
        LastAnalyse.Text = string.Empty;
      }

      _model = model;
      // The filter attaches only if SrvView already has an ItemsSource at construction; otherwise
      // no view exists and no server is filtered.
      var cView = (CollectionView)CollectionViewSource.GetDefaultView(SrvView.ItemsSource);
      if ( cView != null ) {
        cView.Filter = FilterServer;
      }


      FetchData();
    }




    public void FetchData() {
      GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
        (DataContext as GTSolidWorksLicViewModel)?.SetServerStatus();
      });
    }

    private void Borrow( object sender, RoutedEventArgs e ) {
      // The project is held weakly; if it has been collected there is no release to build the
      // wizard path from, so nothing happens.
      _model.Prj.TryGetTarget(out var prj);
      if ( prj is null ) {
        return;
      }

      // The wizard is looked up under the common program files folder for this release, for
      // example "SOLIDWORKS Shared\<release>\swlmwiz.exe".
      var release = prj.App.GetRelease();
      var licDir = GTFileUtil.PathCombine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
        "SOLIDWORKS Shared",
        release
      );


      var licExe = GTFileUtil.PathCombine( licDir, "swlmwiz.exe" );


      if ( System.IO.File.Exists( licExe ) ) {
        // UseShellExecute lets the shell launch the executable as a separate process rather than
        // as a child with redirected streams.
        Process.Start(
          new ProcessStartInfo(
            licExe
          ) {
            UseShellExecute = true
          }
        );
      } else {
        GTMessenger.Send(
          new GTAskUserMessage(
            "Global_Error",
            "Dialog_Sw_License_Manager_Not_Found",
            null,
            licDir,
            MessageDialogStyle.Affirmative,
            null,
            null
          )
        );
      }
    }

    private bool FilterServer( object obj ) {
      if ( obj is GTSolidWorksLicServer creoLicServer ) {
        _model.Prj.TryGetTarget(out var prj);
        if ( prj is null ) {
          return false;
        }

        // An empty or null server list matches nothing. Names are compared lower-cased against the
        // semicolon-separated list, so "SRV1;srv2" shows servers named srv1 and SRV2.
        return !_model.LicServers?.IsEmpty() ?? false ? _model.LicServers.ToLower().Split(';' ).Contains(creoLicServer.Name.ToLower()) : false;
      }
      return false;
    }

    private static readonly char[] Separator = [';'];
    private void LicAnalyze( object sender, RoutedEventArgs e ) {
      _model.Prj.TryGetTarget(out var prj);
      if ( prj is null ) {
        return;
      }

      // Without configured servers there is nothing to analyze, so no progress dialog is opened.
      if ( _model.LicServers.IsEmpty() ) {
        return;
      }
      GTMessenger.Send(
        new GTOpenProgressDialogMessage(
          GTShowMessageConst.CreoLicAnalyze,
          GTLangUtil.GetTranslation("PTC_Lic_Analyze_Title"),
          GTLangUtil.GetTranslation("PTC_Lic_Analyze_Detail"),
          () => {
            // This work runs inside the progress dialog's callback, so every view-model and
            // control change goes through the UI dispatcher.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
              (DataContext as GTSolidWorksLicViewModel)?.ClearLics(true);
            });

            var serverVM = Ioc.Default.GetService<GTSwLicServerViewModel>() ?? new GTSwLicServerViewModel();
            // Empty entries are dropped, so "a;;b" yields two servers and the per-server fraction
            // is 1/2.
            var srvs = _model.LicServers.Split( Separator, StringSplitOptions.RemoveEmptyEntries );
            GTMessenger.Send(
              new GTShowProgressDialogMessage(
                GTShowMessageConst.CreoLicAnalyze,
                GTLangUtil.GetTranslation("PTC_Lic_Analyze_Detail_Number", srvs.Length),
                0
              )
            );

            int i = 1;
            double fraction = 1d / srvs.Length;
            foreach ( var srv in srvs ) {
              var srvWatch = Stopwatch.StartNew();
              try {
                // First throws when a configured name has no matching server; the empty catch
                // below then skips that server, while i is not advanced.
                var server = serverVM.First(x => string.Equals(x.Name, srv, StringComparison.OrdinalIgnoreCase));


                // Progress is reported before the request, so with 4 servers the first shows 0.25
                // while it is still being queried.
                GTMessenger.Send(
                  new GTShowProgressDialogMessage(
                    GTShowMessageConst.CreoLicAnalyze,
                    GTLangUtil.GetTranslation(
                      "PTC_Lic_Analyze_Detail_Progress",
                      i, srvs.Length, server.Name
                    ),
                    i * fraction
                  )
                );

                var systemEnv = ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>();

                // The call blocks this thread for up to the configured FlexNet timeout per server.
                server.RequestLicense(
                  GTSolidWorksApp.GetLmUtilExe(),
                  systemEnv.TimeoutFlexNetServer.AsMilliseconds()
                );
                i++;
                // The server variable is captured per iteration, so each queued UI update uses its
                // own server.
                GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
                  (DataContext as GTSolidWorksLicViewModel)?.CalcLics(server, _model.IsBorrowed);
                  if ( ValidationContext.SystemEnvHandler.GetSysEnv<IGTSwxSystemEnvs>().GetUsedBy == GTYesNo.Yes
                       && _model.LicenseViewModel.HasAnyUsers() ) {
                    LicPanel.Visibility = Visibility.Visible;
                    LicPanelWithoutTooltip.Visibility = Visibility.Collapsed;
                  } else {
                    LicPanel.Visibility = Visibility.Collapsed;
                    LicPanelWithoutTooltip.Visibility = Visibility.Visible;
                  }
                  // The stopwatch stops only when the UI update runs, so the shown time includes
                  // dispatcher queueing.
                  srvWatch.Stop();
                  var showMs = AppContext.CmdArgs.ContainsKey("gardenor:debug");
                  // Response times are shown only when the debug argument is passed; otherwise the
                  // field is blanked.
                  server.ResponseTime = showMs ? OptimalTimeFormat(srvWatch.Elapsed) + string.Empty : string.Empty+string.Empty;
                });
              } catch {
              }
            }
            // Queued after all per-server updates, so it runs once every server's figures are in.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
              (DataContext as GTSolidWorksLicViewModel)?.LicMightChanged();
            });

            GTMessenger.Send(
              new GTCloseProgressDialogMessage(
                GTShowMessageConst.CreoLicAnalyze,
                null
              )
            );
          }
        )
      );
    }

    /// <summary>
    /// Clearing the selection keeps the grids read-only in appearance.
    /// </summary>
    private void OnSelectionChanged( object sender, SelectionChangedEventArgs e ) {
      ( sender as DataGrid )?.UnselectAllCells();
    }

    /// <summary>
    /// Minutes above an hour are dropped, since only the Minutes component is used; 75.04 s gives
    /// "1 min 15.040 sec".
    /// </summary>
    private static string OptimalTimeFormat( TimeSpan srvWatchElapsed ) {
      if (srvWatchElapsed.Minutes == 0 ) {
        return $"{srvWatchElapsed.Seconds}.{srvWatchElapsed.Milliseconds:D3} sec";
      }
      return $"{srvWatchElapsed.Minutes} min {srvWatchElapsed.Seconds}.{srvWatchElapsed.Milliseconds:D3} sec";
    }

    /// <summary>
    /// The inner grids would swallow wheel scrolling; the event is marked handled and re-raised on
    /// the outer ScrollViewer so the whole panel scrolls.
    /// </summary>
    private void SearchModeConfig_OnPreviewMouseWheel( object sender, MouseWheelEventArgs e ) {
      var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {
        RoutedEvent = MouseWheelEvent,
        Source = e.Source
      };
      e.Handled = true;

      Scrolii?.RaiseEvent(e2);
    }
  }




}
