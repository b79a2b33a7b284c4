using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using Shared.Threading;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTUserRightsDetail : GTUserControl
{
    public GTUserRightsDetail() : base(0)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Marshals onto the UI thread because the shared view model backs bound controls.
    /// </summary>
    public void FetchData(long currentGroupIntId)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        { 
            var model = Ioc.Default.GetService<GTRoleRightViewModel>();
            model?.Fetch(currentGroupIntId);
        });
    }
}
