/*
 * Shows one role in tabs. The constructor sets the help page and chooses the member section header
 * by the type of the auth provider in use. When the DataContext is already a
 * GTAuthorizationGroupViewModel, it builds three editable member controls for the current group
 * and hands them to that model. Switching tabs changes the help page, and the second tab loads the
 * role's rights into FktContent.
 */
using System.Windows.Controls;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ViewModel;
using Shared.DB.Enums;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.Auth;
using MahApps.Metro.Controls;
using System.Windows.Input;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTRoleView : GTUserControl
{
    private readonly GTAuthorizationGroupViewModel? _model;

    public GTRoleView() : base(0)
    {
        InitializeComponent();
        GTMessenger.Send(new GTHelpBrowseMessage("orga_roles.html"));
        Role_Detail_Section4.Header = LazyLoadContext.StarterContext.Value.AuthProviderHandler is GTCustomAuthProvider
            ? GTLangUtil.GetTranslation("Member_CustomAuthGroup")
            : GTLangUtil.GetTranslation("Member_Ldap");

        // If the DataContext is not this view model when the constructor runs, no member controls
        // are created and _model stays null.
        if (DataContext is not GTAuthorizationGroupViewModel model)
        {
            return;
        }

        _model = model;

        // The member grids shown below the role; the view model fetches them again whenever
        // CurrentGroup changes.
        var groupId = model.CurrentGroup?.IntId ?? 0;
        model.UserContent = new GTNamedUserGrid(groupId, true);
        model.ComputerContent = new GTNamedComputerGrid(groupId, true);
        model.LdpaContent = new GTAuthMemberControl(groupId, true);
    }

    private void DataGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // The wheel event is copied and the original is marked handled, so the inner grid does not
        // consume it. The copy is raised on Scrolii so the outer area scrolls instead.
        var eventArg = new MouseWheelEventArgs(
            e.MouseDevice, e.Timestamp, e.Delta)
        {
            RoutedEvent = MouseWheelEvent,
            Source = e.Source
        };
        e.Handled = true;
        Scrolii?.RaiseEvent(eventArg);
    }

    private void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not TabControl mtc) return;
        switch (mtc.SelectedIndex)
        {
            case 0:
                GTMessenger.Send(new GTHelpBrowseMessage("orga_roles.html"));
                break;
            case 1:
                GTMessenger.Send(new GTHelpBrowseMessage("orga_roles_access.html"));
                // The rights are fetched again for the current group every time the second tab is
                // selected.
                FktContent.FetchData(_model!.CurrentGroup.IntId);
                break;
            default:
                return;
        }
    }
}
