/*
 * Exposes seven GTAdminParameterToolTip properties on the tooltip view model, each forwarding its
 * get and set to a numbered accessor pair, 18 through 24, in declaration order.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips; 

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTCedProjectToolTipViewModel : GTAbstractToolTipViewModel {
    /// <summary>
    /// Numbering starts at 18 and rises by one per property, so UserDir uses slot 18 and WorkDir
    /// ends at 24.
    /// </summary>
    public GTAdminParameterToolTip UserDir {
        get => GetProjectParameterToolTip18();
        set => SetProjectParameterToolTip18(value);
    }

    public GTAdminParameterToolTip UseTsPro {
        get => GetProjectParameterToolTip19();
        set => SetProjectParameterToolTip19(value);
    }

    public GTAdminParameterToolTip WgmHome {
        get => GetProjectParameterToolTip20();
        set => SetProjectParameterToolTip20(value);
    }

    public GTAdminParameterToolTip WmdtDir {
        get => GetProjectParameterToolTip21();
        set => SetProjectParameterToolTip21(value);
    }

    /// <summary>
    /// WmdtDirCustom has its own slot, 22, separate from WmdtDir's slot 21.
    /// </summary>
    public GTAdminParameterToolTip WmdtDirCustom {
        get => GetProjectParameterToolTip22();
        set => SetProjectParameterToolTip22(value);
    }

    public GTAdminParameterToolTip WmdtProfile {
        get => GetProjectParameterToolTip23();
        set => SetProjectParameterToolTip23(value);
    }

    public GTAdminParameterToolTip WorkDir {
        get => GetProjectParameterToolTip24();
        set => SetProjectParameterToolTip24(value);
    }
}
