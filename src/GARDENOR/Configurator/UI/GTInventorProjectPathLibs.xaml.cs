/*
 * Lists project-path library entries of one library type, binding the list directly to the
 * supplied view model.
 */
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System.Dto;
using GARDENOR.DApp.Inventor.UI.Admin.Generics;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using Shared.DB.Enums;
using Shared.DB.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace GARDENOR.Configurator.UI;

public partial class GTInventorProjectPathLibs : GTLibUserControl
{
    public GTInventorProjectPathLibs(GTInvLibEntryViewModel<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib> model,
        GTInvLibType libType, long id, GTUsageType usageType, string unitName) : base(id, usageType, libType, model,
        unitName)
    {
        InitializeComponent();
        Libs.ItemsSource = model;
        // For project usage the copy column is hidden; system-environment usage keeps it visible.
        if (usageType == GTUsageType.Project) CopyColumn.Visibility = Visibility.Collapsed;
    }
}
