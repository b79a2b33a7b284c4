/*
 * Holds one tooltip object per parameter property and fills the one whose property name a caller
 * passes in. GenerateTooltip finds that property by reflection and clears its title and default
 * value. It then hands the tooltip to a global or a group generator along with a system
 * environment record. For the global case that record is a new one reset to defaults; for the
 * group case it is record 1L read from the database. GetToolTip delegates to the two-argument
 * overload, passing this instance.
 */
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips
{
    public partial class GTCedToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Property names here are the keys that propertyName strings are matched against by
        /// reflection, so renaming one changes which strings are found.
        /// </summary>
        public GTAdminParameterToolTip AllowInteraction { get; set; }
        public GTAdminParameterToolTip DelDefaultSettings { get; set; }
        public GTAdminParameterToolTip DelFiles { get; set; }
        public GTAdminParameterToolTip DelPlotdefs { get; set; }
        public GTAdminParameterToolTip DelSolidPowerDir { get; set; }
        public GTAdminParameterToolTip GetUsedBy { get; set; }
        public GTAdminParameterToolTip HpglPlotten { get; set; }
        public GTAdminParameterToolTip InstallDir { get; set; }
        public GTAdminParameterToolTip Lang { get; set; }
        public GTAdminParameterToolTip LicenseServer { get; set; }
        public GTAdminParameterToolTip PlotFile { get; set; }
        public GTAdminParameterToolTip ShowLics { get; set; }
        public GTAdminParameterToolTip SolidPowerParts { get; set; }
        public GTAdminParameterToolTip StoreLayoutFile { get; set; }
        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }
        public GTAdminParameterToolTip TimeoutLicenseServer { get; set; }
        public GTAdminParameterToolTip TsProDir { get; set; }
        public GTAdminParameterToolTip UsePdm { get; set; }
        public GTAdminParameterToolTip UserDir { get; set; }
        public GTAdminParameterToolTip UseTsPro { get; set; }
        public GTAdminParameterToolTip WgmHome { get; set; }
        public GTAdminParameterToolTip WmdtDir { get; set; }
        public GTAdminParameterToolTip WmdtDirCustom { get; set; }
        public GTAdminParameterToolTip WmdtProfile { get; set; }
        public GTAdminParameterToolTip WorkDir { get; set; }
        public GTAdminParameterToolTip WritePlotdefs { get; set; }

        internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
        {
            // Any exception from reflection, the database read or the generators is swallowed.
            // After such an exception the tooltip may keep the cleared title and default value.
            try
            {
                // A name with no matching public property, or a property holding null, gives null
                // here, so nothing is changed.
                if (GetType().GetProperty(propertyName)?.GetValue(this) is GTAdminParameterToolTip tooltip)
                {
                    // Clearing first means a generator that sets nothing leaves empty text rather
                    // than text from an earlier call.
                    tooltip.SetTitle("");
                    tooltip.SetDefaultValue("", "");
                    if (isGlobal)
                    {
                        var systemEnv = new global::Shared.DB.Model.GTTblSystemEnv();
                        // The baseline passed on is this default-initialised record, not values
                        // read from the database.
                        Database.Model.System.GTDatabaseExtensions.AsInterface(systemEnv).SetToDefault();
                        GenerateGlobal(tooltip, propertyName, projectValue, systemEnv);
                    }
                    else
                    {
                        GenerateGroup(tooltip, propertyName, projectValue);
                    }
                }
            }
            catch { }
        }

        internal override GTAdminParameterToolTip GetToolTip(string propertyName)
        {
            return GetToolTip(this, propertyName);
        }

        private void GenerateGroup(GTAdminParameterToolTip tooltip, string propertyName, string projectValue)
        {
            // Record 1L is read on every call, whichever property is asked for.
            var systemEnv = new App_CED.Database.GTCedDatabase().GetSystemEnv(1L);
            GenerateGroup(tooltip, propertyName, projectValue, systemEnv, false);
        }
    }
}
