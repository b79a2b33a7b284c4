/*
 * Shows a satellite server's mode in a switch that is disabled so it cannot be changed here. It
 * then hosts the active or passive control built from SatConfig, with true as the second argument.
 */
using System.Windows.Controls;
using GARDENOR.Shared.ViewModel.Controls;

namespace GARDENOR.Configurator.UI.Controls.Dialogs
{
  /// <summary>
  /// Interaction logic for GTEditSatConfig.xaml
  /// </summary>
    public partial class GTEditSatConfig : UserControl
    {
        public GTEditSatConfig(GTSatServer sat)
        {
            InitializeComponent();

            Switch.IsOn = sat.IsActive;
            Switch.IsEnabled = false;

            if (sat.IsActive)
                ActiveSatControl.Content = new GTActiveSatControl(sat.SatConfig, true);
            else
                PassiveSatControl.Content = new GTPassiveSatControl(sat.SatConfig, true);
        }
    }
}
