/*
 * Code-behind for a license panel bound to a GTModelingViewModel. The constructor decides once
 * which license panels and buttons are visible, from the user's right to see licenses and the
 * model's LicCalc and LicGetUsedBy flags. The analyse button walks every license server inside a
 * progress dialog opened by message, calling CalcLics and, when LicGetUsedBy is set, CalcLicUser
 * for each server, then closes the dialog. Other handlers open a server's web page, keep a data
 * grid from holding a selection, and pass mouse wheel scrolling on to Scrolii.
 */
using Button = System.Windows.Controls.Button;
using DataGrid = System.Windows.Controls.DataGrid;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Context;
using GARDENOR.Core.DApp.CoCreate.License;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.Const;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.DApp.CoCreate.UI.Starter
{
  public partial class GTCedLicenseContent
  {
    /// <summary>
    /// Same instance as DataContext; LicAnalyze reads its server list and flags and calls its
    /// calculation methods.
    /// </summary>
    private readonly GTModelingViewModel _model;
    private GTUserContext UserContext => _userContextLazy.Value;
    /// <summary>
    /// The user context is created on first access of UserContext, which happens in the
    /// constructor's rights check.
    /// </summary>
    private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;

    public GTCedLicenseContent(GTModelingViewModel model)
    {
      InitializeComponent();
      DataContext = model;
      _model = model;

      // Users without CanSeeLicenses get every license element collapsed and the last-analysis
      // text cleared, whatever the model flags say.
      if (UserContext.UserRights.CanSeeLicenses)
      {
        ServerPanel.Visibility = Visibility.Visible;

        // The analyse button appears only when LicCalc is set; otherwise the last-analysis text is
        // emptied so no earlier result text remains.
        if (model.LicCalc)
        {
          LicAnalyzeButtton.Visibility = Visibility.Visible;
        }
        else
        {
          LicAnalyzeButtton.Visibility = Visibility.Collapsed;
          LastAnalyse.Text = string.Empty;
        }

        // LicPanel and LicPanelWithoutTooltip are alternatives: exactly one is visible, chosen by
        // LicGetUsedBy.
        if (model.LicGetUsedBy)
        {
          LicPanel.Visibility = Visibility.Visible;
          LicPanelWithoutTooltip.Visibility = Visibility.Collapsed;
        }
        else
        {
          LicPanel.Visibility = Visibility.Collapsed;
          LicPanelWithoutTooltip.Visibility = Visibility.Visible;
        }
      }
      else
      {
        ServerPanel.Visibility = Visibility.Collapsed;
        LicPanel.Visibility = Visibility.Collapsed;
        LicPanelWithoutTooltip.Visibility = Visibility.Collapsed;
        LicAnalyzeButtton.Visibility = Visibility.Collapsed;
        LastAnalyse.Text = string.Empty;
      }
    }

    private void LicAnalyze(object sender, RoutedEventArgs e)
    {
      // An empty server list returns before any dialog opens, which also keeps the server count
      // used as a divisor below at least one.
      if (!_model.LicServers.Any())
      {
        return;
      }

      // The work runs in the delegate handed to the open-progress message; the open, show and
      // close messages all carry the same CreoLicAnalyze key.
      GTMessenger.Send<GTOpenProgressDialogMessage>(new GTOpenProgressDialogMessage(GTShowMessageConst.CreoLicAnalyze,
                                                                                    GTLangUtil.GetTranslation(
                                                                                      "PTC_Lic_Analyze_Title"),
                                                                                    GTLangUtil.GetTranslation(
                                                                                      "PTC_Lic_Analyze_Detail"),
                                                                                    delegate
                                                                                    {
                                                                                      // Shows the server count with progress 0 before the
                                                                                      // first server is handled.
                                                                                      GTMessenger
                                                                                        .Send<
                                                                                          GTShowProgressDialogMessage>(
                                                                                          new GTShowProgressDialogMessage(
                                                                                            GTShowMessageConst
                                                                                              .CreoLicAnalyze,
                                                                                            GTLangUtil
                                                                                              .GetTranslation(
                                                                                                "PTC_Lic_Analyze_Detail_Number",
                                                                                                _model
                                                                                                  .LicServers.Count),
                                                                                            0));
                                                                                      var count    = 1;
                                                                                      // Each server adds an equal share: with 4 servers
                                                                                      // progress is 0.25 and the messages report 0.25,
                                                                                      // 0.5, 0.75 and 1.0.
                                                                                      var progress = 1.0 / _model.LicServers.Count;

                                                                                      foreach (var server in _model
                                                                                                             .LicServers)
                                                                                      {
                                                                                        // An exception from one server is swallowed, so the
                                                                                        // rest of that server's steps are skipped but the
                                                                                        // remaining servers are still processed.
                                                                                        try
                                                                                        {
                                                                                          // Progress is reported before the server is
                                                                                          // calculated, so the value for server n already
                                                                                          // counts that server as done; for the last server
                                                                                          // 1.0 is shown while it is still running.
                                                                                          GTMessenger
                                                                                            .Send<
                                                                                              GTShowProgressDialogMessage>(
                                                                                              new GTShowProgressDialogMessage(
                                                                                                GTShowMessageConst
                                                                                                  .CreoLicAnalyze,
                                                                                                GTLangUtil
                                                                                                  .GetTranslation(
                                                                                                    "PTC_Lic_Analyze_Detail_Progress",
                                                                                                    count,
                                                                                                    _model
                                                                                                      .LicServers
                                                                                                      .Count,
                                                                                                    server
                                                                                                      .Name),
                                                                                                count * progress));

                                                                                          // CalcLics runs for every server and CalcLicUser
                                                                                          // only when LicGetUsedBy is set; the panel pair is
                                                                                          // switched to match after each server.
                                                                                          _model.CalcLics(server);

                                                                                          if (_model.LicGetUsedBy)
                                                                                          {
                                                                                            _model.CalcLicUser(server);
                                                                                            LicPanel.Visibility =
                                                                                              Visibility.Visible;
                                                                                            LicPanelWithoutTooltip
                                                                                              .Visibility =
                                                                                              Visibility.Collapsed;
                                                                                          }
                                                                                          else
                                                                                          {
                                                                                            LicPanel.Visibility =
                                                                                              Visibility.Collapsed;
                                                                                            LicPanelWithoutTooltip
                                                                                              .Visibility =
                                                                                              Visibility.Visible;
                                                                                          }
                                                                                        }
                                                                                        catch
                                                                                        {
                                                                                          //ignored
                                                                                        }

                                                                                        // count advances outside the try, so a failed server
                                                                                        // still moves the reported position on.
                                                                                        count++;
                                                                                      }

                                                                                      // The close message is sent after the loop, whether
                                                                                      // or not any server failed.
                                                                                      GTMessenger
                                                                                        .Send<GTCloseProgressDialogMessage
                                                                                        >(
                                                                                          new GTCloseProgressDialogMessage(
                                                                                            GTShowMessageConst
                                                                                              .CreoLicAnalyze,
                                                                                            null));
                                                                                    }));
    }

    /// <summary>
    /// Clears any selection right after it is made, so the grid shows rows without keeping a
    /// selected cell.
    /// </summary>
    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      (sender as DataGrid)?.UnselectAllCells();
    }

    private void OpenLicServer(object sender, RoutedEventArgs e)
    {
      // The button's DataContext is the row's GTCedLicServer; anything else, or a server with an
      // empty name, ends the handler.
      var server = (sender as Button)?.DataContext as GTCedLicServer;
      if (server == null)
      {
        return;
      }

      if (server.Name.IsEmpty())
      {
        return;
      }

      // The server name becomes the host of an http address on port 17171; UseShellExecute lets
      // the shell open it with the default handler for that scheme.
      var url = "http://" + server.Name + ":17171";
      Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
    }

    private void SearchModeConfig_OnPreviewMouseWheel(object                 sender,
                                                      MouseWheelEventArgs e)
    {
      // A new event with the same device, timestamp, delta and source is raised on Scrolii as
      // MouseWheelEvent, and the original is marked handled so the element under the mouse does
      // not consume the wheel; scrolling reaches Scrolii instead.
      var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                     {
                       RoutedEvent = MouseWheelEvent,
                       Source      = e.Source
                     };
      e.Handled = true;
      // If Scrolii is null the wheel event is dropped, since the original is already marked
      // handled.
      Scrolii?.RaiseEvent(eventArg);
    }
  }
}
