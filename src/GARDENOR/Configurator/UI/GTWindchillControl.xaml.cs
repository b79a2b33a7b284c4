/*
 * Binds a Windchill settings view to a view model for either system environments or a project. It
 * refetches through IGTHasFetch when the control loads and on each GTDatabaseLoaded message.
 */
using System.Windows;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;

namespace GARDENOR.Configurator.UI;

public partial class GTWindchillControl : GTUserControl
{
    public GTWindchillControl(GTWindchillViewModel<IGTCreoSystemEnvs> viewmodel, string name,
        GTAccessGroupType type) : base(viewmodel.Id, type)
    {
        InitializeComponent();

        DataContext = viewmodel;
        NameBox.Header = name;
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);

        GTMessenger.Send(new GTHelpBrowseMessage("config_wt.html"));
    }

    /// <summary>
    /// Unlike the other constructor, this one sets no header, sends no help message and always uses
    /// the Project access group.
    /// </summary>
    public GTWindchillControl(GTWindchillViewModel<GTCreoProjectDto> viewmodel) : base(viewmodel.Id, GTAccessGroupType.Project)
    {
        DataContext = viewmodel;
        InitializeComponent();

        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
    }

    private void FetchData(object recipient, GTDatabaseLoaded obj)
    {
        // Refetches triggered by a message go through the dispatcher helper, while the Loaded
        // handler calls FetchData directly.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            (DataContext as IGTHasFetch)?.FetchData();
        });
    }

    private void GTWindchillControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        (DataContext as IGTHasFetch)?.FetchData();
    }
}
