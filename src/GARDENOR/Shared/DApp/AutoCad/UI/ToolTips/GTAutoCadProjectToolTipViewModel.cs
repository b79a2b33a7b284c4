/*
 * Fills in tooltips that explain where an AutoCAD project setting's value comes from. Each tooltip
 * property stands for one setting. GenerateTooltip finds the matching property by name through
 * reflection, resets it, sets its parameter label from ParameterTranslation, and then picks the
 * value source. It uses the value passed in if there is one; otherwise GetToolTipValue reads it
 * from the project reloaded from the database. SetProject must be called before GenerateTooltip,
 * because the reload uses the stored project's ProjectId.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.i18n;

namespace GARDENOR.Shared.DApp.AutoCad.UI.ToolTips {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTAutoCadProjectToolTipViewModel : GTAbstractToolTipViewModel {
        /// <summary>
        /// Set only by SetProject; only its ProjectId is read, to reload the project.
        /// </summary>
        private IGTAcadProject _project;

        public GTAdminParameterToolTip AppId { get; set; }

        public GTAdminParameterToolTip Comment { get; set; }

        public GTAdminParameterToolTip DataDir { get; set; }

        public GTAdminParameterToolTip DisplayName { get; set; }

        public GTAdminParameterToolTip ExternStartCmd { get; set; }

        public GTAdminParameterToolTip ExternStartCmdArgs { get; set; }

        public GTAdminParameterToolTip InstallDir { get; set; }

        public GTAdminParameterToolTip IsHidden { get; set; }

        public GTAdminParameterToolTip IsLocked { get; set; }

        public GTAdminParameterToolTip ProjectDir { get; set; }

        public GTAdminParameterToolTip ProjectImage { get; set; }

        public GTAdminParameterToolTip ProjectName { get; set; }

        public GTAdminParameterToolTip Release { get; set; }

        public GTAdminParameterToolTip SortPos { get; set; }

        public GTAdminParameterToolTip StartupFolder { get; set; }

        public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }

        public GTAdminParameterToolTip UseProjectGroups { get; set; }

        public void SetProject(IGTAcadProject prj) {
            _project = prj;
        }

        internal override void GenerateTooltip(string propertyName, string? projectValue, bool isGlobal) {
            try {
                //Reset values
                if (GetType().GetProperty(propertyName)?.GetValue(this) is not GTAdminParameterToolTip tooltip)
                    return;
                tooltip.SetTitle("");
                tooltip.SetDefaultValue(string.Empty, string.Empty);

                var descriptionObj = ParameterTranslation[propertyName];
                // With no translation entry, the parameter and value are cleared, so the tooltip
                // shows nothing.
                if (descriptionObj == null) {
                    tooltip.SetParameter(string.Empty);
                    tooltip.SetValue(string.Empty, string.Empty);
                } else {
                    tooltip.SetParameter(descriptionObj.PropertyName);

                    // A non-empty project value wins and skips the database lookup.
                    if (!projectValue.IsEmpty()) {
                        tooltip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_Project"), projectValue);
                    } else
                        GetToolTipValue(descriptionObj, tooltip);
                }
            } catch {
                // ignore
            }
        }

        internal override GTAdminParameterToolTip? GetToolTip(string propertyName) {
            // Delegates to the shared static lookup, passing this instance.
            return GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
        }

        private void GetToolTipValue(GTTranslationObj descriptionObj, GTAdminParameterToolTip tooltip) {
            var prj = new GTAutoCadDatabase().GetProjectById(_project.ProjectId)?.Clone() as IGTAcadProject;
            // A project id not found in the database leaves the tooltip value as it was before.
            if (prj == null)
                return;
            // The property named by TblPropertyName is read by reflection; a missing property or
            // null value becomes an empty string.
            var objValue = prj.GetType().GetProperty(descriptionObj.TblPropertyName)?.GetValue(prj)?.ToString() ?? string.Empty;
            if (!objValue.IsEmpty()) {
                tooltip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_UserGroup"), objValue);
                return;
            }

            objValue = prj.GetType().GetProperty(descriptionObj.TblPropertyName)?.GetValue(prj)?.ToString() ?? string.Empty;
            if (!objValue.IsEmpty()) {
                tooltip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_ComputerGroup"), objValue);
                return;
            }

            // Merges the project with system environment 1 and shows the result under the global
            // label, even if empty.
            prj.AutoCadMergeWithSysEnv(new GTAutoCadDatabase().GetSystemEnv(1));
            objValue = prj.GetType().GetProperty(descriptionObj.TblPropertyName)?.GetValue(prj)?.ToString() ?? string.Empty;
            tooltip.SetValue(GTLangUtil.GetTranslation("Tooltip_Global"), objValue);
        }
    }
}
