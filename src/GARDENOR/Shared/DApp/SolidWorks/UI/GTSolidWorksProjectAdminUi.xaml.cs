using TabControl = System.Windows.Controls.TabControl;
using System.Windows.Controls;
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.SolidWorks.UI {
    
    
    /// <summary>
    /// GTSolidWorksProjectAdminUi
    /// </summary>
    public partial class GTSolidWorksProjectAdminUi : GTUserControl {
        
        /// <summary>
        /// FetchData runs only when the DataContext set up by InitializeComponent is a
        /// GTSolidWorksProjectViewModel. The help page sent here matches the first tab.
        /// </summary>
        public GTSolidWorksProjectAdminUi(long id) : base(id, GTAccessGroupType.Project) {
            InitializeComponent();
            (DataContext as GTSolidWorksProjectViewModel)?.FetchData(id);
            GTMessenger.Send(new GTHelpBrowseMessage("proj_swx_swx.html"));
        }
        
        public void SetEnvPresenter(GTPrjEnvSettingsControl prjEnvSettingsControl) {
            EnvPresenter.Content = prjEnvSettingsControl;
        }
        
        private void SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var tabControl = sender as TabControl;
            if (tabControl == null) {
                return;
            }
            // Any other index, including -1 when no tab is selected, leaves the help page as it
            // was.
            switch (tabControl.SelectedIndex) {
                case 0:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_swx_swx.html"));
                    break;
                case 1:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_swx_start.html"));
                    break;
                case 2:
                    GTMessenger.Send(new GTHelpBrowseMessage("proj_variables.html"));
                    break;
            }
        }
    }
}
