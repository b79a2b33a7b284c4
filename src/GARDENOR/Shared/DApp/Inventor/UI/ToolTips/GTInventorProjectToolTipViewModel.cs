/*
 * Fills per-parameter tooltips for an Inventor project settings view, showing which level a
 * setting's value comes from. GenerateTooltip finds the tooltip property by name through
 * reflection and labels it with the translated parameter name. It then shows the first non-empty
 * value in this order: the passed project value, the stored project's own property, and finally
 * that project merged with system environment settings. SetProject must run first so the database
 * lookup has a project id.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.i18n;
using System.Reflection;

namespace GARDENOR.Shared.DApp.Inventor.UI.ToolTips
{
    [NotifyPropertyChanged]
    public class GTInventorProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        public GTAdminParameterToolTip Comment { get; set; }
        public GTAdminParameterToolTip DataDir { get; set; }
        public GTAdminParameterToolTip DisplayName { get; set; }
        public GTAdminParameterToolTip ExternStartCmd { get; set; }
        public GTAdminParameterToolTip ExternStartCmdArgs { get; set; }
        public GTAdminParameterToolTip InstallDir { get; set; }
        public GTAdminParameterToolTip IsHidden { get; set; }
        public GTAdminParameterToolTip IsLocked { get; set; }
        public GTAdminParameterToolTip Lang { get; set; }
        public GTAdminParameterToolTip ProjectDir { get; set; }
        public GTAdminParameterToolTip ProjectImage { get; set; }
        public GTAdminParameterToolTip ProjectName { get; set; }
        public GTAdminParameterToolTip Release { get; set; }
        public GTAdminParameterToolTip SortPos { get; set; }
        public GTAdminParameterToolTip StartupFolder { get; set; }
        public GTAdminParameterToolTip UseProjectGroups { get; set; }
        public GTAdminParameterToolTip UseReadOnlyMode { get; set; }

        /// <summary>
        /// Holds the project whose id is used to reload stored settings. It is null until
        /// SetProject runs; in that case the fallback path throws and the catch ends
        /// GenerateTooltip.
        /// </summary>
        private IGTInvProject? _project;

        public void SetProject(IGTInvProject prj)
        {
            _project = prj;
        }

        /// <summary>
        /// Any exception, including reflection or database failures, is swallowed and the tooltip
        /// stays in whatever state it had reached. The isGlobal argument is not read here.
        /// </summary>
        internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
        {
            try
            {
                // propertyName must exactly match one of the public tooltip properties above; an
                // unknown name or a non-tooltip property returns without changes.
                PropertyInfo? prop = this.GetType().GetProperty(propertyName);
                GTAdminParameterToolTip? toolTip = prop?.GetValue(this) as GTAdminParameterToolTip;
                if (toolTip == null) return;

                // Title and default are cleared on every call so text from a previous parameter
                // does not remain.
                toolTip.SetTitle("");
                toolTip.SetDefaultValue(string.Empty, string.Empty);

                // Schlüssel anhand des Property-Namens
                var translation = ParameterTranslation[propertyName];
                // Without a translation entry, the parameter and value are blanked so the tooltip
                // shows nothing.
                if (translation == null)
                {
                    toolTip.SetParameter(string.Empty);
                    toolTip.SetValue(string.Empty, string.Empty);
                    return;
                }

                toolTip.SetParameter(translation.PropertyName);

                // Projekt-Wert setzen
                if (!projectValue.IsEmpty())
                {
                    // A non-empty project value wins and stops the lookup. For example,
                    // projectValue "C:\Data" is shown under the project label and the database is
                    // not queried.
                    toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_Project"), projectValue);
                    return;
                }
                {

                    // If the project is not found in the database, the method returns without
                    // setting any value.
                    var paramSetting = new GTInventorDatabase().GetProjectById(_project.ProjectId)?.Clone() as IGTInvProject;
                    if (paramSetting == null) return;

                    // UserGroup-Wert setzen
                    string userValue = paramSetting.GetType().GetProperty(translation.TblPropertyName)?
                        .GetValue(paramSetting)?.ToString() ?? string.Empty;
                    // The value is read by TblPropertyName rather than the view property name; a
                    // missing property or null value gives an empty string and falls through.
                    if (!userValue.IsEmpty())
                    {
                        toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_UserGroup"), userValue);
                        return;
                    }

                    // ComputerGroup-Wert setzen
                    string compValue = paramSetting.GetType().GetProperty(translation.TblPropertyName)?
                        .GetValue(paramSetting)?.ToString() ?? string.Empty;
                    if (!compValue.IsEmpty())
                    {
                        toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_ComputerGroup"), compValue);
                        return;
                    }

                    // Global-Wert setzen
                    paramSetting.InventorMergeWithSysEnv(new GTInventorDatabase().GetSystemEnv(1));
                    // After merging with the environment from GetSystemEnv(1), the same property
                    // is read again and shown under the global label, even when it is empty.
                    string globalValue = paramSetting.GetType().GetProperty(translation.TblPropertyName)?
                        .GetValue(paramSetting)?.ToString() ?? string.Empty;

                    toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Global"), globalValue);
                    return;

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Delegates to the base helper, passing this instance as the source of the named property.
        /// </summary>
        internal override GTAdminParameterToolTip GetToolTip(string propertyName)
        {
            return GetToolTip(this, propertyName);
        }
    }
}
