/*
 * Holds twelve tooltip objects for this part of the tool-tip view model, arranged as three groups
 * (UserConfig, ColConfig, ColMapConfig) that each carry the same four suffixes: Pro, Ui, SaveAs
 * and Modify.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
{
    /// <summary>
    /// Each property starts with its own new instance, so a fresh view model exposes no null
    /// tooltip; the public setters still allow swapping in another object, and the class-level
    /// PostSharp aspect adds change notification to these auto-properties.
    /// </summary>
    public GTAdminParameterToolTip UserConfigPro { get; set; } = new();
    public GTAdminParameterToolTip UserConfigUi { get; set; } = new();
    public GTAdminParameterToolTip UserConfigSaveAs { get; set; } = new();
    public GTAdminParameterToolTip UserConfigModify { get; set; } = new();
    public GTAdminParameterToolTip ColConfigPro { get; set; } = new();
    public GTAdminParameterToolTip ColConfigUi { get; set; } = new();
    public GTAdminParameterToolTip ColConfigSaveAs { get; set; } = new();
    public GTAdminParameterToolTip ColConfigModify { get; set; } = new();
    public GTAdminParameterToolTip ColMapConfigPro { get; set; } = new();
    public GTAdminParameterToolTip ColMapConfigUi { get; set; } = new();
    public GTAdminParameterToolTip ColMapConfigSaveAs { get; set; } = new();
    public GTAdminParameterToolTip ColMapConfigModify { get; set; } = new();
}
