/*
 * Code-behind for a modeling control whose buttons open app information panels. The constructor
 * binds the given view model, hides the language selector unless the model marks it selectable,
 * and shows the customization, project information and license buttons only when the user rights
 * allow. Each click handler sends a GTShowAppInformation message with a mode, records a telemetry
 * story line and marks the event handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.UI.Enums;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public partial class GTModelingCustomizationUi : UserControl
{
  /// <summary>
  /// Both contexts resolve on first access: the user context when the constructor reads rights, the
  /// globals only at the first click.
  /// </summary>
  private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
  private GTGlobals Globals => _globalsLazy.Value;
  private GTUserContext UserContext => _userContextLazy.Value;
  private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

  public GTModelingCustomizationUi(GTModelingViewModel model)
  {
    InitializeComponent();
    DataContext = model;
    // Hidden keeps the element's layout space, so the surrounding layout does not shift.
    if (model.LangIsSelectable != GTYesNo.Yes)
      LangSelectable.Visibility = Visibility.Hidden;

    CustomizationUi.Visibility =
      UserContext.UserRights.CanSeeUserCustomUi
        ? Visibility.Visible
        : Visibility.Hidden;

    PrjInfo.Visibility =
      UserContext.UserRights.CanSeeProjectInformation
        ? Visibility.Visible
        : Visibility.Hidden;

    LicButton.Visibility =
      UserContext.UserRights.CanSeeLicenses
        ? Visibility.Visible
        : Visibility.Hidden;
  }

  private void CustomizationUi_Click(object sender, RoutedEventArgs e)
  {
    GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationMode.UserCustomization));

    Globals.TelemetryProxy.SendStoryLine("Ced_Backup_Btn_Click");

    e.Handled = true;
  }

  private void LangSelectable_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
  {
    // Marking the double click handled stops it from bubbling to parent elements; nothing else
    // happens.
    e.Handled = true;
  }

  private void License_Click(object sender, RoutedEventArgs e)
  {
    // The license button opens the About mode panel.
    GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationMode.About));

    Globals.TelemetryProxy.SendStoryLine("Ced_Backup_Btn_Click");

    e.Handled = true;
  }

  private void PrjInfo_Click(object sender, RoutedEventArgs e)
  {
    GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationMode.ProjectInformation));

    Globals.TelemetryProxy.SendStoryLine("Ced_Info_Btn_Click");

    e.Handled = true;
  }

  private void Save_Click(object sender, RoutedEventArgs e)
  {
    GTMessenger.Send(new GTShowAppInformation(true, (int)GTAppInformationMode.Config));

    Globals.TelemetryProxy.SendStoryLine("Ced_Save_Btn_Click");
    e.Handled = true;
  }
}
