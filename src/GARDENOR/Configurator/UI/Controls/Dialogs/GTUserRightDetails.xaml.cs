/*
 * Code-behind for a flyout listing one user's rights: the constructor binds a view model built
 * from the user id, and the close handler sends a message that hides the top flyout.
 */
using System.Windows;
using System.Windows.Controls;
using GARDENOR.ViewModel;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls.Dialogs;

public partial class GTUserRightDetails : UserControl
{
    public GTUserRightDetails(long userId)
    {
        InitializeComponent();
        DataContext = new GTUserRightDetailsViewModel(userId);
    }

    private void Close(object sender, RoutedEventArgs e)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top,false,null));
        });
    }
}
