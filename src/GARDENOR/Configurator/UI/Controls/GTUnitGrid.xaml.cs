/*
 * Edits one unit group. The constructor picks the member section header by auth provider, binds
 * the usage grid sorted by UnitPath, and runs SelectionChanged once to build the member grids.
 * Whenever the control becomes visible, the unit view model is refilled from the SUT database by
 * the id captured at construction. Typing in UnitNameBox reloads the usage list after a short
 * delay. Unit type edits are copied into the view model.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GARDENOR.Auth;
using GARDENOR.Configurator.ViewModel;
using GARDENOR.Context;
using GARDENOR.Messages;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Shared.ViewModel.Group;
using GARDENOR.ValidationContext;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTUnitGrid : GTUserControl
{
    /// <summary>
    /// This is the id the group had when the control was built. It is used for every later refetch,
    /// whatever the DataContext holds by then.
    /// </summary>
    private readonly long _originalId;

    /// <summary>
    /// Each context is resolved on first use of its property, not when the control is created.
    /// </summary>
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;

    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    private GTStarterContext StarterContext => _starterContextLazy.Value;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public GTUnitGrid(IGTConfigGroup configGroup) : base(configGroup.Id, configGroup.AccessGroupType)
    {
        InitializeComponent();

        _originalId = configGroup.Id;

        GTMessenger.Send<GTHelpBrowseMessage>(new GTHelpBrowseMessage("orga_units.html"));

        UnitGrid_Section6.Header =
            StarterContext.AuthProviderHandler is GTCustomAuthProvider ? GTLangUtil.GetTranslation("Member_CustomAuthGroup") : GTLangUtil.GetTranslation("Member_Ldap");

        UsageGrid.ItemsSource = new GTUnitUsageViewModel(configGroup);
        // The sort goes on the collection's default view, so the grid lists entries in ascending
        // UnitPath order.
        CollectionViewSource.GetDefaultView(UsageGrid.ItemsSource).SortDescriptions.Add(new SortDescription("UnitPath", ListSortDirection.Ascending));
        
        // The handler ignores its arguments, so nulls are fine here. It does nothing unless
        // DataContext is already a GTUnitViewModel.
        SelectionChanged(null, null);
    }
    
    private void GTUnitGrid_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (!IsVisible) return;
        if (DataContext is not GTUnitViewModel unit) return;

        // Data is fetched again on every show, not only the first time.
        unit.FetchData(SutDbContext.Db.GetUnitGroup(_originalId));
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        (UsageGrid.ItemsSource as GTUnitUsageViewModel)?.Unload();
    }

    private void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is not GTUnitViewModel unit) return;

        // Without an access group, any member controls already shown are hidden, and no new ones
        // are created.
        if (unit.AccessGroup == null)
        {
            if (LDAP?.Content is GTAuthMemberControl groupMemberGrid)
                groupMemberGrid.Visibility = Visibility.Collapsed;

            if (DatagridUser?.Content is GTNamedUserGrid namedUsers)
                namedUsers.Visibility = Visibility.Collapsed;

            if (DatagridComputer?.Content is GTNamedComputerGrid namedComputers)
                namedComputers.Visibility = Visibility.Collapsed;

            return;
        }

        // Each call replaces the three member controls with fresh ones for the group's IntId.
        // Earlier instances are dropped.
        if (LDAP != null)
            LDAP.Content = new GTAuthMemberControl(unit.AccessGroup.IntId, false);

        if (DatagridUser != null)
            DatagridUser.Content = new GTNamedUserGrid(unit.AccessGroup.IntId, false);

        if (DatagridComputer != null)
            DatagridComputer.Content = new GTNamedComputerGrid(unit.AccessGroup.IntId, false);
    }

    private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is not GTUnitViewModel unit) return;

        unit.UnitTyp = UnitTypeBox.Text;
    }

    private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Each text change waits 100 ms on a pool thread, then reloads on the UI thread. The box
        // text is read when the reload runs, so the latest typed value is used.
        Task.Run(() =>
        {
            Thread.Sleep(100);

            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                (UsageGrid.ItemsSource as GTUnitUsageViewModel)?.Reload(UnitNameBox.Text);
            });
        });
    }

    private void TreeItem_OnIsVisibleChanged(object sender, RoutedEventArgs e)
    {
        // Only toggle buttons bound to a usage entry send a reload for that entry's tree item.
        if (sender is not ToggleButton { DataContext: GTUnitUsageEntry data }) return;

        GTMessenger.Send(new GTReloadTreeItemMessage(data.TreeItem));
    }

    private void UnitTypeBox_OnTextInput(object sender, TextCompositionEventArgs e)
    {
        if (DataContext is not GTUnitViewModel unit) return;

        // Kept in step with Selector_OnSelectionChanged, so both typed and selected unit types
        // reach the view model.
        unit.UnitTyp = UnitTypeBox.Text;
    }
}
