/*
 * Shows the settings of one client entry, picked by the id and access group type given to the
 * constructor, and keeps its view model in step with the database. The constructor fills the fixed
 * fields and locks the auth provider controls for most ids. It then loads data once, and again on
 * each database-loaded message. A dropped file goes to the view model as the new provider config,
 * and switching the warning toggle on asks the user to confirm.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Configurator.UI
{
  /// <inheritdoc cref="UserControl" />
  public partial class GTStoolsClientControl
  {
    /// <inheritdoc cref="UserControl" />
    public GTStoolsClientControl(long id, GTAccessGroupType type, string name, List<long> parentIdList) : base(id, type)
    {
      InitializeComponent();

      if (parentIdList != null)
      {
        // Builds the units argument from the parent ids, e.g. [3, 7, 12] gives
        // "-gardenor:units=3,7,12". With no list the box stays empty.
        PathIds.Text = "-gardenor:units=" + string.Join(',', parentIdList.ToArray());
      }

      NameBox.Header = name;
      
      // Only id 1 keeps both auth provider controls usable; every other id disables them.
      if (id != 1)
      {
        AuthProvider.IsEnabled = false;
        AuthProviderConfig.IsEnabled = false;
      }

      GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

      FetchData();

      GTMessenger.Send(new GTHelpBrowseMessage("config_gardenor.html"));
    }

    /// <summary>
    /// Marking the preview drag-over as handled stops the control's default drag handling from
    /// running for it.
    /// </summary>
    private void AuthProviderConfig_OnPreviewDragOver(object sender, DragEventArgs e)
    {
      e.Handled = true;
    }

    private void Config_OnDrop(object sender, DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(DataFormats.FileDrop))
        return;

      // Note that you can have more than one file.
      if (e.Data.GetData(DataFormats.FileDrop) is not string[] files)
        return;

      (DataContext as GTStoolsClientViewModel)?.ChangeProviderConfig(files[0]);
    }

    /// <summary>
    /// The view model is created only on the first call, so later database-loaded messages refresh
    /// the same instance.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
      if (DataContext == null)
      {
        DataContext = new GTStoolsClientViewModel();
      }
      (DataContext as GTStoolsClientViewModel)?.FetchData(this.Id, this.Type);
    }

    private void WarnUser(object sender, System.EventArgs e)
    {
      if (sender is not ToggleSwitch toggle) return;
      if (toggle.IsOn)
      {
        GTMessenger.Send(new GTAskUserMessage(
          "Global_Warning_Title",
          "Client_Settings_Admin_Warning_Delete_Client",
          System.Array.Empty<object>(),
          GTAppUtil.GetAppSystem(),
          MessageDialogStyle.AffirmativeAndNegative,
          (ret) =>
          {
            // Confirming keeps the switch on, and any other answer turns it back off; switching it
            // off never asks.
            if (ret == MessageDialogResult.Affirmative) return;
            toggle.IsOn = false;
            return;
          }
        ));
      }
    }
  }
}
