/*
 * Lets the user edit one license-server record. The constructor asks the view model to load its
 * data and sends a message naming a help page. Both event handlers call the private Save, which
 * copies the three text boxes into the view model's current record and writes it through a new
 * database object.
 */
using CreoApp.Database;
using System.Windows;
using Shared.DB.Enums;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls.Ressources;

public partial class GTCreoLicServerView
{
    public GTCreoLicServerView() : base(-1, GTAccessGroupType.Standard) {
        InitializeComponent();

        // FetchData runs only if the DataContext is already this view model type when
        // InitializeComponent returns.
        if(DataContext is GTCreoLicServerViewModel viewModel) viewModel.FetchData();
        GTMessenger.Send(new GTHelpBrowseMessage("res_creolic.html"));
    }

    private void ChangeLock(object sender, EventArgs e) {
        Save();
    }

    private void Save(object sender, RoutedEventArgs e) {
        Save();
    }

    private void Save() {
        // Without the expected view model nothing is written, and exceptions from the copy or the
        // update are caught here and not rethrown.
        if (DataContext is not GTCreoLicServerViewModel viewModel) return;
        try {
            viewModel.CurrentLicServer.DisplayName = GroupName.Text;
            viewModel.CurrentLicServer.Comment = Comment.Text;
            viewModel.CurrentLicServer.CreoLicServer = KeyName.Text;

            new GTCreoDatabase().UpdateCreoLicServer(viewModel.CurrentLicServer);

        }
        catch{}
    }


}
