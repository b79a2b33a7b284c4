/*
 * Code-behind for a control that binds a server configuration view model and, when asked, sends a
 * message to open the matching help page.
 */
using System.Windows.Controls;
using GARDENOR.Shared.ViewModel.Controls;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

public partial class GTActiveSatControl : UserControl
{
    public GTActiveSatControl(GTBaseServerConfigViewModel model, bool sendHelp = false)
    {
        InitializeComponent();
        DataContext = model;

        if (sendHelp)
        {
            GTMessenger.Send(new GTHelpBrowseMessage("sat_act.html"));
        }
    }
}
