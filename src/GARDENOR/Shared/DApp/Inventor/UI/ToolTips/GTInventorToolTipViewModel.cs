/*
 * Holds the tooltip objects for Inventor-related admin parameters and fills one of them on
 * request. GenerateTooltip finds the tooltip property whose name matches the given property name
 * by reflection and clears its title and default value. It then builds the content from a new
 * system environment set to defaults in global mode, or from the system environment read from the
 * database otherwise. Any exception during generation is swallowed, so a failure can leave the
 * tooltip cleared or partly filled.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    [NotifyPropertyChanged]
    public partial class GTInventorToolTipViewModel : GTAbstractToolTipViewModel
    {
        public GTAdminParameterToolTip AddInLocation { get; set; }

        public GTAdminParameterToolTip CanSelectMode { get; set; }

        public GTAdminParameterToolTip ConfigLocation { get; set; }

        public GTAdminParameterToolTip ConfigPath { get; set; }

        public GTAdminParameterToolTip CopyAddIns { get; set; }

        public GTAdminParameterToolTip CopyApplConfig { get; set; }

        public GTAdminParameterToolTip InstallDir { get; set; }

        public GTAdminParameterToolTip UserConfigDir { get; set; }

        public GTAdminParameterToolTip UserCustomFile { get; set; }

        internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
        {
            try
            {
                // If no public property has this name, or its value is null or not a
                // GTAdminParameterToolTip, the lookup yields null and the method returns without
                // changing anything.
                var tooltip = this.GetType().GetProperty(propertyName)?.GetValue(this) as GTAdminParameterToolTip;

                if (tooltip is null)
                {
                    return;
                }

                // Resetting first keeps content from an earlier call out of this one.
                tooltip.SetTitle("");
                tooltip.SetDefaultValue(string.Empty, string.Empty);

                if (isGlobal)
                {
                    // Global mode builds on a new environment object reset to its defaults, not on
                    // stored values.
                    var env = Database.Model.System.GTDatabaseExtensions.AsInterface(new global::Shared.DB.Model.GTTblSystemEnv());
                    env.SetToDefault();

                    GenerateGlobal(tooltip, propertyName, projectValue, env);
                }
                else
                {
                    GenerateGroup(tooltip, propertyName, projectValue);
                }
            }
            catch
            {
            }
        }

        internal override GTAdminParameterToolTip GetToolTip(string propertyName)
        {
            return GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
        }

        private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
        {
            // we get system defaults from db as basis
            var env = new Database.Model.Templates.System.GTInventorDatabase().GetSystemEnv(1);
            GenerateGroup(tooltip, propertyName, projectValue, env, false);
        }
    }
}
