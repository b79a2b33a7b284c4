/*
 * Code-behind for a modeling project admin view tied to a project-type access group id. The
 * constructor loads data for that id and points the help browser at the model page.
 * SetEnvPresenter places an environment settings control built elsewhere into its presenter. Tab
 * changes send the help page matching the selected tab.
 */
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.UI.Generics;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows.Controls;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public partial class GTModelingProjectAdminUi : GTUserControl
{
  public GTModelingProjectAdminUi(long id) : base(id, global::Shared.DB.Enums.GTAccessGroupType.Project)
  {
    // InitializeComponent runs first so any DataContext declared in the XAML exists before
    // FetchData; if it is not a GTModelingProjectViewModel the fetch is skipped.
    InitializeComponent();
    (DataContext as GTModelingProjectViewModel)?.FetchData(id);
    GTMessenger.Send(new GTHelpBrowseMessage("proj_ced_model.html"));
  }

  public void SetEnvPresenter(GTPrjEnvSettingsControl prjEnvSettingsControl)
  {
    EnvPresenter.Content = prjEnvSettingsControl;
  }

  private void SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    var tabControl = sender as TabControl;
    if (tabControl is null) return;

    // Tabs 2 and 3 share one help page; any other index, including -1 when nothing is selected,
    // sends no message.
    switch (tabControl.SelectedIndex)
    {
      case 0:
        GTMessenger.Send(new GTHelpBrowseMessage("proj_ced_model.html"));
        break;

      case 1:
        GTMessenger.Send(new GTHelpBrowseMessage("proj_ced_start.html"));
        break;

      case 2:
        GTMessenger.Send(new GTHelpBrowseMessage("config_ced_wt.html"));
        break;

      case 3:
        GTMessenger.Send(new GTHelpBrowseMessage("config_ced_wt.html"));
        break;

      case 4:
        GTMessenger.Send(new GTHelpBrowseMessage("proj_variables.html"));
        break;
    }
  }
}
