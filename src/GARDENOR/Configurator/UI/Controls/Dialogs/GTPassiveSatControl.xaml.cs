/*
 * Hosts the passive satellite configuration by binding the given view model as DataContext. When
 * sendHelp is true, it also sends a help browse message for the passive page.
 */
using GARDENOR.Shared.ViewModel.Controls;
using System.Windows.Controls;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls.Dialogs
{
  /// <summary>
  /// Interaction logic for GTPassiveSatControl.xaml
  /// </summary>
    public partial class GTPassiveSatControl : UserControl
    {
        public GTPassiveSatControl(GTBaseServerConfigViewModel model, bool sendHelp = false)
        {
            InitializeComponent();

            this.DataContext = model;
            
            if (sendHelp)
                GTMessenger.Send(new GTHelpBrowseMessage("sat_pass.html"));
        }
    }
}
