/*
 * Hosts the Inventor configuration tabs for one unit. The constructor sets a GTInventorViewModel
 * as data context, fills the application, cleanup, start and write tabs, then builds the library
 * tab from the unit and its tree ancestors. Data is loaded once during construction and again
 * whenever a GTDatabaseLoaded message arrives. Changing the selected tab sends a help-page message
 * for that tab.
 */
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.DApp.Inventor.UI.Admin;
using GARDENOR.DApp.Inventor.UI.ViewModel;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using Shared.DB;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GARDENOR.Configurator.UI;

public partial class GTInventorControl : GTAdminUserControl
{
    public List<GTUserControl> LibDockViews { get; set; }
    private GTGlobals Globals => _globalsLazy.Value;
    private readonly Lazy<GTGlobals> _globalsLazy = GARDENOR.Context.GTContextProvider.LazyLoadContext.Globals;

    public GTInventorControl(long id, GTAccessGroupType type, string name, GTTreeViewUnitItem item) : base(id, type)
    {
        InitializeComponent();
        DataContext = new GTInventorViewModel();
        AddContentToTabs<GTInventorApplicationControl, GTInventorCleanupControl, GTInventorStartControl,
            GTInventorWriteControl, GTInventorWriteControl, GTInventorViewModel>(name, item);
                AddContentToLibTab(name, item);
        // Registers this control as the recipient, so every database reload refreshes the view
        // model through FetchData.
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
        FetchData();
    }

    protected override void AddContentToTabs()
    {
        // Clearing first keeps repeated calls from adding the same views to a dock twice.
        ApplicationDock.Children.Clear();
        CleanupDock.Children.Clear();
        StartDock.Children.Clear();
        WriteDock.Children.Clear();

        foreach (var dockView in ApplicationDockViews) ApplicationDock.Children.Add(dockView);
        foreach (var dockView in CleanupDockViews) CleanupDock.Children.Add(dockView);
        foreach (var dockView in StartDockViews) StartDock.Children.Add(dockView);
        foreach (var dockView in WriteDockViews) WriteDock.Children.Add(dockView);
    }

    private void AddContentToLibTab(string name, GTTreeViewUnitItem item)
    {
        var entities = new GTConfigGroupsViewModel();
        // Cleared first because every GTInventorLibControl constructor appends its unit to
        // ActiveGroups; afterwards the list holds this unit, then its ancestors, in walk order.
        Globals.ActiveGroups.Clear();
        LibDockViews = [new GTInventorLibControl(Id, Type, name)];
        var parent = item.Parent;
        while (parent != null)
        {
            // A parent with UnitId -1 takes the first config group; any other parent must match a
            // group by Id and access-group type, or First throws.
            var element = parent.UnitId == -1 ? entities[0] : entities.First(x => x.Id == parent.UnitId && x.AccessGroupType == parent.UnitType);
            LibDockViews.Add(new GTInventorLibControl(element.SystemEnvId, GetAccessGroupType(element.ConfigType), parent.Name));
            parent = parent.Parent;
        }
        // Reversal puts the topmost ancestor first and this unit last: a unit under A under root
        // is built as [unit, A, root] and shown as [root, A, unit].
        LibDockViews.Reverse();
        LibDock.Children.Clear();
        foreach (var dockView in LibDockViews) LibDock.Children.Add(dockView);
    }

    private void Browse(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl tabControl) return;

        // Indexes 0 to 4 map to help pages; any other index sends nothing.
        switch (tabControl.SelectedIndex)
        {
            case 0: GTMessenger.Send(new GTHelpBrowseMessage("config_inv_app.html")); break;
            case 1: GTMessenger.Send(new GTHelpBrowseMessage("config_inv_start.html")); break;
            case 2: GTMessenger.Send(new GTHelpBrowseMessage("config_inv_cleanup.html")); break;
            case 3: GTMessenger.Send(new GTHelpBrowseMessage("config_inv_write.html")); break;
            case 4: GTMessenger.Send(new GTHelpBrowseMessage("config_inv_libs.html")); break;
        }
    }

    /// <summary>
    /// The optional parameters let this method match the messenger callback and also be called
    /// directly with no arguments.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        if (DataContext is GTInventorViewModel model)
            model.FetchData(Id, Type);
    }
}
