/*
 * Hosts the project-level Inventor admin screen for one project id. The constructor builds the
 * XAML, asks the view model to load that project's data and puts a project-scoped library control
 * into the library presenter. The caller supplies the environment settings control through
 * SetEnvPresenter. On open and on each tab switch, it sends the help page that matches the tab on
 * show.
 */
using GARDENOR.ViewModel;
namespace GARDENOR.Shared.DApp.Inventor.UI
{
    using System.Windows.Controls;

    using Configurator.UI;

    using global::Shared.DB.Enums;

    using global::Shared.Messages;

    using global::Shared.Util;

    using global::Shared.Messages.Impl;

    using GARDENOR.Shared.UI.Generics;

    using ViewModel;

    public partial class GTInventorProjectAdminUi : GTUserControl
    {
        public GTInventorProjectAdminUi(long id)
            : base(id, GTAccessGroupType.Project)
        {
            // The XAML must be loaded first so that DataContext and LibPresenter exist; if
            // DataContext is not a GTInventorProjectViewModel, the null-conditional call skips
            // FetchData without error.
            this.InitializeComponent();
            (this.DataContext as GTInventorProjectViewModel)
                ?.FetchData(id);

            this.LibPresenter.Content = new GTInventorLibControl(id, GTAccessGroupType.Project, "");

            GTMessenger.Send(new GTHelpBrowseMessage("proj_inv_inv.html"));
        }

        public void SetEnvPresenter(GTPrjEnvSettingsControl prjEnvSettingsControl)
        {
            this.EnvPresenter.Content = prjEnvSettingsControl;
        }

        void SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            // A sender that is not a TabControl leaves the help page unchanged.
            if (sender is not TabControl control)
            {
                return;
            }

            // Tab indexes 0 to 3 each map to one help page; any other index, such as -1 when no
            // tab is selected, sends no message.
            switch (control.SelectedIndex)
            {
                case 0:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_inv_inv.html"));
                    break;
                case 1:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_inv_start.html"));
                    break;
                case 2:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_inv_libs.html"));
                    break;
                case 3:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_variables.html"));
                    break;
            }
        }
    }
}
