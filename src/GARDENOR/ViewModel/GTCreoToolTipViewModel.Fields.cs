/*
 * Holds this view model's tooltip entries as nullable fields, each turned by the CommunityToolkit
 * generator into a public PascalCase property that raises change notification on assignment; all
 * start null until set.
 */
using PostSharp.Patterns.Model;


using CommunityToolkit.Mvvm.ComponentModel;

using GARDENOR.Shared.ViewModel;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
{


    /// <summary>
    /// Bindings and other partial files must use the generated CopyConfigVal property, since
    /// writing the field directly raises no notification.
    /// </summary>
    [ObservableProperty] private GTAdminParameterToolTip? copyConfigVal;

    [ObservableProperty] private GTAdminParameterToolTip? copyConfigUi;
    [ObservableProperty] private GTAdminParameterToolTip? copyConfigSup;
    [ObservableProperty] private GTAdminParameterToolTip? copyConfigPro;
    [ObservableProperty] private GTAdminParameterToolTip? configInHome;
    [ObservableProperty] private GTAdminParameterToolTip? configFileLocation;
    [ObservableProperty] private GTAdminParameterToolTip? calcLicExtensions;

    /// <summary>
    /// Renaming any field here also renames its generated property, such as ParameterToolTip17,
    /// which breaks bindings that use the old name.
    /// </summary>
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip17;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip18;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip19;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip20;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip16;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip15;
    [ObservableProperty] private GTAdminParameterToolTip? parameterToolTip14;

    /// <summary>
    /// Assigning a value equal to the current one raises no notification, because the generated
    /// setter compares old and new values first.
    /// </summary>
    [ObservableProperty]
    private GTAdminParameterToolTip? delConfigUiInStart;
   
    [ObservableProperty]
    private GTAdminParameterToolTip? delConfigUiInText;
   
    [ObservableProperty]
    private GTAdminParameterToolTip? delConfigVal;
    
    [ObservableProperty]
    private GTAdminParameterToolTip? enableStopBatches;
   
    [ObservableProperty]
    private GTAdminParameterToolTip? userConfigDir;
   
    [ObservableProperty]
    private GTAdminParameterToolTip? uiFileLocation;
   
    [ObservableProperty]
    private GTAdminParameterToolTip? trailDir;
  

}
