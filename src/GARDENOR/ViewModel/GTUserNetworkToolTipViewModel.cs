/*
 * Fills user network tooltips: GenerateTooltip finds one of the four tooltip properties by name,
 * resets its title and default value, then fills it from a new system environment record when
 * global or from the stored one for key 1L otherwise.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.ViewModel;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTUserNetworkToolTipViewModel : GTAbstractToolTipViewModel
{
    public GTAdminParameterToolTip Connect { get; set; }
    public GTAdminParameterToolTip LwTip { get; set; }
    public GTAdminParameterToolTip Reconnect { get; set; }
    public GTAdminParameterToolTip UserServer { get; set; }

    internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
    {
        // Any exception is swallowed, so a failure can leave the tooltip already reset but
        // unfilled.
        try
        {
            // The name must match a public property exactly; unknown names or null tooltips return
            // with nothing changed.
            if (GetType().GetProperty(propertyName)?.GetValue(this) is not GTAdminParameterToolTip tooltip) return;

            tooltip.SetTitle("");
            tooltip.SetDefaultValue(string.Empty, string.Empty);

            if (isGlobal)
            {
                GenerateGlobal(tooltip, propertyName, projectValue, new global::Shared.DB.Model.GTTblSystemEnv());
            }
            else
            {
                GenerateGroup(tooltip, propertyName, projectValue);
            }
        }
        catch
        {
            // ignored
        }
    }

    internal override GTAdminParameterToolTip GetToolTip(string propertyName)
    {
        return GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
    }

    private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
    {
        GenerateGroup(tooltip, propertyName, projectValue, SutDbContext.Db.GetSystemEnv<Database.Model.Templates.System.IGTStandardSystemEnvs>(1L), false);
    }
}
