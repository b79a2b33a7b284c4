/*
 * Lets the user edit one PSF key record. The constructor asks the view model to load its data and
 * sends a message naming a help page. Both event handlers call the private Save, which copies the
 * three text boxes into the view model's current record and writes it through a new database
 * object.
 */
using CreoApp.Database;
using System.Windows;
using Shared.DB.Enums;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Configurator.UI.Controls.Ressources;

public partial class GTCreoPsfKeysView
{
    public GTCreoPsfKeysView() : base(0, GTAccessGroupType.Standard) {
        InitializeComponent();

        if(DataContext is GTCreoPsfKeysViewModel viewModel) viewModel.FetchData();
        GTMessenger.Send(new GTHelpBrowseMessage("res_psf.html"));
    }

    private void ChangeLock(object sender, EventArgs e) {
        Save();
    }

    private void Save(object sender, RoutedEventArgs e) {
        Save();
    }

    private void Save() {
        // Without the expected view model nothing is written, and exceptions from the copy or the
        // update are caught and not rethrown.
        if (DataContext is not GTCreoPsfKeysViewModel viewModel) return;
        try {
            viewModel.CurrentPsf.DisplayName = GroupName.Text;
            viewModel.CurrentPsf.Comment = Comment.Text;
            viewModel.CurrentPsf.PsfKeyName = KeyName.Text;

            new GTCreoDatabase().UpdateCreoPsfFile(viewModel.CurrentPsf);

        }
        catch{}
    }


}
