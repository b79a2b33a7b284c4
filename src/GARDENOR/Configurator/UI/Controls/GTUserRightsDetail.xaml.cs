/*
 * Shows the rights of a role as switches. The constructor gives each switch a translated header.
 * FetchData loads the rights of a given group into GTRoleRightViewModel, which is taken from the
 * Ioc container. GTRoleView calls FetchData with its current group's IntId when its rights tab is
 * selected.
 */
using GARDENOR.ViewModel;
using GARDENOR.Shared.UI.Generics;
using Shared.DB.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using Shared.Threading;
using Shared.i18n;

namespace GARDENOR.Configurator.UI.Controls;

public partial class GTUserRightsDetail : GTUserControl
{
    public GTUserRightsDetail() : base(0)
    {
        // The headers can only be set after InitializeComponent, because the switches are created
        // there. Each header comes from GTLangUtil by its own key.
        InitializeComponent();

        // The switches are labelled with the texts of their rights, as the role view labels its sections.
        ProjectConfigRightSwitch.Header = GTLangUtil.GetTranslation("User_Right_ProjectConfig");
        GtfcAdminRightSwitch.Header = GTLangUtil.GetTranslation("User_Right_GTfC_Admin");
        CanWorkOnServerRightSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Work_On_Server");
        PauseSyncRightSwitch.Header = GTLangUtil.GetTranslation("User_Right_CanPauseSync");
        CanSeeLicensesSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_See_Licenses");
        CanBorrowLicensesSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Borrow_Licenses");
        CanSeeAnalyzeSwitch.Header = GTLangUtil.GetTranslation("User_Sees_Analyze");
        CanSeeAutoProjectsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_See_Auto_Projects");
        CanSeeCustomizationUiSwitch.Header = GTLangUtil.GetTranslation("User_Right_Sees_Customization_Ui");
        CanSeeProjectInformationSwitch.Header = GTLangUtil.GetTranslation("User_Right_Sees_Project_Information");
        CanSeeProjectInformationTabSwitch.Header = GTLangUtil.GetTranslation("User_Right_Sees_Project_Information_Tab");
        CanSeeConfigsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_See_Configs");
        CanOpenConfigsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Open_Configs");
        CanDisableConfigsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Disable_Configs");
        CanDisableUserConfigsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Disable_User_Configs");
        CanSavePrivateConfigsSwitch.Header = GTLangUtil.GetTranslation("User_Right_Can_Save_Private_Configs");
    }

    public void FetchData(long currentGroupIntId)
    {
        // The fetch is passed to GTDispatcherHelper.CheckBeginInvokeOnUI, so the view model is
        // loaded through the UI dispatcher. Callers should not assume the data is present as soon
        // as FetchData returns.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        { 
            // The view model is resolved on every call rather than kept in a field. If nothing is
            // registered, the null result makes the fetch do nothing.
            var model = Ioc.Default.GetService<GTRoleRightViewModel>();
            model?.Fetch(currentGroupIntId);
        });
    }
}
