/*
 * Builds tooltips for the SolidWorks admin parameters, one GTAdminParameterToolTip property per
 * parameter. GenerateTooltip finds the target property by name through reflection and clears its
 * title and default value. It then hands off to the inherited generators. In the global case it
 * passes a fresh system-environment record reset to defaults. Otherwise it passes the environment
 * read from the SolidWorks database.
 */
using System;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;

namespace GARDENOR.Shared.DApp.SolidWorks.UI.ToolTips;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSolidWorksToolTipViewModel : GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel
{
    public GTAdminParameterToolTip CopySldReg { get; set; }

    public GTAdminParameterToolTip Data { get; set; }

    public GTAdminParameterToolTip DefaultLicBorrowDuration { get; set; }

    public GTAdminParameterToolTip DelConfigCurrentUser { get; set; }

    public GTAdminParameterToolTip EnableStopBatches { get; set; }

    public GTAdminParameterToolTip FilterLang { get; set; }

    public GTAdminParameterToolTip GetUsedBy { get; set; }

    public GTAdminParameterToolTip InstallDir { get; set; }

    public GTAdminParameterToolTip Lang { get; set; }

    public GTAdminParameterToolTip MaxLicBorrowDuration { get; set; }

    public GTAdminParameterToolTip ShowLics { get; set; }

    public GTAdminParameterToolTip StartupFolder { get; set; }

    public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }

    public GTAdminParameterToolTip TimeoutFlexNetServer { get; set; }

    public GTAdminParameterToolTip UserConfigDir { get; set; }

    public GTAdminParameterToolTip UserConfigSldreg { get; set; }

    internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
    {
        // Any exception from the lookup or the generation is swallowed, leaving the tooltip with
        // whatever was set before the failure.
        try
        {
            // The name must exactly match a public property holding a GTAdminParameterToolTip; an
            // unknown name, a null value or another type returns with nothing changed.
            if(GetType().GetProperty(propertyName)?.GetValue(this) is not GTAdminParameterToolTip pValue)
                return;
            // Clearing first keeps text from an earlier call from surviving when generation sets
            // nothing.
            pValue.SetTitle("");
            pValue.SetDefaultValue(string.Empty, string.Empty);
            if(isGlobal)
            {
                var sysEnv = Database.Model.System.GTDatabaseExtensions.AsInterface(new GTTblSystemEnv());
                // The record is never loaded, so the comparison sees default values only.
                sysEnv.SetToDefault();
                GenerateGlobal(pValue, propertyName, projectValue, sysEnv);
            }
            else
                GenerateGroup(pValue, propertyName, projectValue);
        }
        catch(Exception)
        { }
    }

    internal override GTAdminParameterToolTip GetToolTip(string propertyName)
    {
        // Passes this instance to the base static lookup.
        return GARDENOR.Shared.ViewModel.GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
    }

    private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
    {
        // Reads the stored environment with key 1 and passes false as the final flag.
        GenerateGroup(tooltip, propertyName, projectValue, new Database.Model.Templates.System.GTSolidWorksDatabase().GetSystemEnv(1L), false);
    }
}
