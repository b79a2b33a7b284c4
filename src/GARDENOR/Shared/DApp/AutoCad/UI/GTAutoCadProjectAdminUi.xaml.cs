/*
 * Shows the AutoCAD project admin page for one record id, loads its data into the view model at
 * construction, and keeps the help browser in step with the selected tab by sending a help message
 * with a page name.
 */
using TabControl = System.Windows.Controls.TabControl;
using System.Windows.Controls;
using Shared.DB.Enums;
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.Messages;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.AutoCad.UI
{
  /// <summary>
  /// Interaction logic for GTAutoCadProjectAdminUi.xaml
  /// </summary>
  public partial class GTAutoCadProjectAdminUi
  {
    /// <summary>
    /// The id goes to the base with the Project access group and is also used to fetch data; the
    /// fetch is skipped if the XAML DataContext is not a GTAutoCadProjectViewModel.
    /// </summary>
    public GTAutoCadProjectAdminUi(long id) : base(id, GTAccessGroupType.Project)
    {
      InitializeComponent();
      (DataContext as GTAutoCadProjectViewModel)?.FetchData(id);
      GTMessenger.Send(new GTHelpBrowseMessage("proj_acad_acad.html"));
    }

    public void SetEnvPresenter(GTPrjEnvSettingsControl prjEnvSettingsControl)
    {
      EnvPresenter.Content = prjEnvSettingsControl;
    }

    private void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var tabControl = sender as TabControl;

      if (tabControl == null)
      {
        return;
      }

      switch (tabControl.SelectedIndex)
      {
        case 0:
          GTMessenger.Send(new GTHelpBrowseMessage("proj_acad_acad.html"));
          return;
        case 1:
          GTMessenger.Send(new GTHelpBrowseMessage("proj_acad_start.html"));
          return;
        case 2:
          GTMessenger.Send(new GTHelpBrowseMessage("proj_variables.html"));
          return;
      }
    }
  }
}
