/*
 * Code-behind for a flyout showing one user's project details: the constructor binds a view model
 * built from the user id, and Close hides the top flyout.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

public partial class GTUserProjectDetails
{
    public GTUserProjectDetails(long userId)
    {
        InitializeComponent();
        DataContext = new GTUserProjectDetailsViewModel(userId);
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top,false,null));
        });
    }
}
