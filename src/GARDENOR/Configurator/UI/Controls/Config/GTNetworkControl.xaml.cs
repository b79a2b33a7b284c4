/*
 * Config page showing network settings for one environment id. It uses two view models, one for
 * general network values and one for user network values. Each view model is bound to both its
 * header section and its values section. Data is fetched when the page is built and again each
 * time a GTDatabaseLoaded message arrives. The constructor also asks for the "config_net.html"
 * help page.
 */
using GARDENOR.Configurator.ViewModel;
using Shared.DB.Enums;
using GARDENOR.Shared.UI.Generics;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System.Windows.Controls;

namespace GARDENOR.Configurator.UI.Controls.Config;
/// <summary>
/// Interaction logic for GTNetworkControl.xaml
/// </summary>
public partial class GTNetworkControl : GTUserControl
{
    public GTNetworkControl(long envId, string name, GTAccessGroupType accessGroupType) : base(envId, accessGroupType)
    {
        InitializeComponent();
        NameBox.Header = name;

        var network = new GTNetworkViewModel();
        Net_Section1.DataContext = network;
        Net_Section1_Values.DataContext = network;

        var userNetV = new GTUserNetworkViewModel();
        Net_Section2.DataContext = userNetV;
        Net_Section2_Values.DataContext = userNetV;
        // The handler is registered before the first fetch, so a database load that happens later
        // refreshes the page too.
        GTMessenger.Register<GTDatabaseLoaded>(this, FetchData);
        FetchData();

        GTMessenger.Send(new GTHelpBrowseMessage("config_net.html"));
    }

    /// <summary>
    /// The default parameters let the constructor call this directly without message arguments.
    /// </summary>
    private void FetchData(object recipient = null, GTDatabaseLoaded obj = null)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // Each fetch is queued through the dispatcher helper. The type check skips the fetch
            // if the DataContext no longer holds this view model. The user view model gets true
            // and the general one gets false as the second argument.
            if (Net_Section2.DataContext is GTUserNetworkViewModel vm) vm.FetchData(Id, true, Type);
        });
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            if (Net_Section1.DataContext is GTNetworkViewModel vm) vm.FetchData(Id, false, Type);
        });
    }
}
