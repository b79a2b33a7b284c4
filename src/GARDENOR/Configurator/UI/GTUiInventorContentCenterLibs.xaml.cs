/*
 * Builds the view for content-center library entries. The constructor passes its id, usage type,
 * model and unit name to the GTLibUserControl base, tagged with the ContentCenter library type. It
 * then binds the Libs grid straight to the model and hides the copy column in project mode.
 */
using System.Windows;
using System.Windows.Controls;
using Database.Model.Templates.System.Dto;
using GARDENOR.DApp.Inventor.UI.Admin.Generics;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using Shared.DB.Model;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.DApp.Inventor.UI.Admin.Helpers;
using App_Inventor.DApp.Inventor.Enums;

using Control = System.Windows.Controls.Control;
using Button = System.Windows.Controls.Button;

namespace GARDENOR.Configurator.UI
{
    /// <summary>
    /// Interaktionslogik für GTUiInventorContentCenterLibs.xaml
    /// </summary>
    public partial class GTInventorContentCenterLibs : GTLibUserControl
    {
        public GTInventorContentCenterLibs(
            GTInvLibEntryViewModel<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib> model,
            long id, GTUsageType usageType, string unitName) : base(id, usageType,
                       GTInvLibType.ContentCenter, model, unitName)
        {
            InitializeComponent();

            // The view model itself is the item source, so the rows are whatever entries it holds.
            // InitializeComponent has to run first, because Libs and CopyColumn are only set once
            // the XAML is loaded.
            Libs.ItemsSource = model;

            // Disable copy action in project mode. we dont need this here
            if (usageType == GTUsageType.Project)
                CopyColumn.Visibility = Visibility.Collapsed;
        }
    }
}
