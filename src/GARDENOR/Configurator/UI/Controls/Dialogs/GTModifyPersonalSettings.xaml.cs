/*
 * Lets the user pick their current unit, shows its comment and an optional image, and applies the
 * choice on Save. Save writes the unit into Globals.CurrentUnits and announces it with
 * GTPersonalSettingsChanged. It then hides the flyout and opens a progress dialog whose work is
 * SendDatabaseSelected, which requests a project reload. The contexts come lazily from
 * GTContextProvider, so Globals is resolved only on first use.
 */
using GARDENOR.Context;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI.Controls.Dialogs
{
  public partial class GTModifyPersonalSettings : UserControl
  {
    protected GTUserDatabaseContext UserDbContext => this._userDbContextLazy.Value;
    protected GTSutDatabaseContext SutDbContext => this._sutDbContextLazy.Value;
    private GTGlobals Globals => this._globalsLazy.Value;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;

        public GTModifyPersonalSettings()
        {
            this.InitializeComponent();
            (this.DataContext as GTUnitsViewModel)?.Fetch();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
            });
        }

    private static string GetUnitImage(string unitName)
    {
      // Looks in <root>/configuration/_Images. For example, unit "A1" checks A1.png first, then
      // A1.jpg, and returns an empty string if neither exists.
      string str1 = GTFileUtil.PathCombine(new[] { GTAppUtil.GetRootDir(), "configuration", "_Images", unitName + ".png" });
      string str2 = GTFileUtil.PathCombine(new[] { GTAppUtil.GetRootDir(), "configuration", "_Images", unitName + ".jpg" });
      if (File.Exists(str1))
        return str1;
      return !File.Exists(str2) ? string.Empty : str2;
    }

    private void Save(object sender, RoutedEventArgs e)
    {
      GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
      {
        Globals.CurrentUnits.AddOrReplace(
          (this.DataContext as GTUnitsViewModel)?.CurrentUnit ?? new GTTreeViewUnitItemDto());
          GTMessenger.Send(new GTPersonalSettingsChanged((this.DataContext as GTUnitsViewModel)?.CurrentUnit ?? new GTTreeViewUnitItemDto()));
          GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false, null, null));
          GTMessenger.Send(new GTOpenProgressDialogMessage(global::Shared.Const.GTShowMessageConst.Project,
            global::Shared.i18n.GTLangUtil.GetTranslation("Dialog_Refresh_Projects"),
            global::Shared.i18n.GTLangUtil.GetTranslation("Dialog_Refresh_Projects_Validate"),
            this.SendDatabaseSelected));
      });
    }

    private void SendDatabaseSelected()
    {
      try
      {
        // Each attempt waits 300 ms before sending GTLoadProjectsMessage.
        Thread.Sleep(300);
        GTMessenger.Send<GTLoadProjectsMessage>();
      }
      catch
      {
        // One retry after a failure; an exception from the retry is swallowed.
        try
        {
          Thread.Sleep(300);
          GTMessenger.Send<GTLoadProjectsMessage>();
        }
        catch
        {
        }
      }
    }

    private void UpdateComment(object sender, SelectionChangedEventArgs e)
    {
      GTUnitsViewModel dataContext = this.DataContext as GTUnitsViewModel;
      // With no view model or no current unit, the method returns early and the previous comment
      // and image stay as they were.
      if (dataContext == null)
        return;
      if (dataContext.CurrentUnit == null)
      {
        return;
      }

      // A missing unit or comment gives an empty comment box.
      this.Comment.Text = dataContext.CurrentUnit?.Unit?.TxtComment ?? "";

      string unitImage = GetUnitImage(dataContext.CurrentUnit?.Unit?.TxtUnitName ?? "");
      // The image element is hidden when no .png or .jpg exists for the unit name. Otherwise it is
      // shown and the found path is written into the unit's UnitImage.
      if (unitImage.IsEmpty())
      {
        this.UnitImage.Visibility = Visibility.Collapsed;
      }
      else
      {
            this.UnitImage.Visibility = Visibility.Visible;

            if (dataContext.CurrentUnit.Unit != null)
                dataContext.CurrentUnit.Unit.UnitImage = unitImage;
      }
    }
  }
}
