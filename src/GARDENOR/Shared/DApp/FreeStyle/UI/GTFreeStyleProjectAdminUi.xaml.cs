/*
 * Opens the admin view of one free-style project: the base gets the id with the project access
 * type, the view model loads that id's data, and help shows the apps page.
 */
using System.Windows.Controls;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.UI.Generics;

namespace GARDENOR.Shared.DApp.FreeStyle.UI
{
    public partial class GTFreeStyleProjectAdminUi
    {
        public GTFreeStyleProjectAdminUi( long id ) : base( id, GTAccessGroupType.Project )
        {
            InitializeComponent();
            (DataContext as GTFreeStyleProjectViewModel)?.FetchData(id);
            GTMessenger.Send(new GTHelpBrowseMessage("proj_apps.html"));
        }
    }
}
