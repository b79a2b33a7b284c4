/*
 * Builds tooltips for a Creo project's settings that show where each setting's value comes from.
 * GenerateTooltip finds the tooltip property by name through reflection, resets it and labels it
 * from ParameterTranslation. It then fills the value from the first non-empty source: the value
 * passed in, then the stored project reloaded by id, then that project merged with the system
 * environment. SetProject must be called first so the reload has a project id.
 */
using System.Reflection;
using CreoApp.Database;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.i18n;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCreoProjectToolTipViewModel : GTAbstractToolTipViewModel
    {
        #region Private fields
        /// <summary>
        /// Gives the id used to reload stored values when no project value is passed; it is set
        /// only by SetProject.
        /// </summary>
        private GTCreoProjectDto _project;
        #endregion

        #region Public properties
        /// <summary>
        /// These properties are found by name in GenerateTooltip, so each name must match the
        /// propertyName passed there and its ParameterTranslation key.
        /// </summary>
        public GTAdminParameterToolTip LicServer { get; set; }
        public GTAdminParameterToolTip LicServerBehavior { get; set; }
        public GTAdminParameterToolTip MaxBorrowDuration { get; set; }
        public GTAdminParameterToolTip MaxVersion { get; set; }
        public GTAdminParameterToolTip MinVersion { get; set; }
        public GTAdminParameterToolTip ProeDir { get; set; }
        public GTAdminParameterToolTip ProeStdKey { get; set; }
        public GTAdminParameterToolTip ProeUserDir { get; set; }
        public GTAdminParameterToolTip ProjectImage { get; set; }
        public GTAdminParameterToolTip ProjectName { get; set; }
        public GTAdminParameterToolTip PtcWfCache { get; set; }
        public GTAdminParameterToolTip PtcWfRoot { get; set; }
        public GTAdminParameterToolTip Release { get; set; }
        public GTAdminParameterToolTip SortPos { get; set; }
        #endregion

        #region Public methods
        public void SetProject(GTCreoProjectDto prj)
        {
            _project = prj;
        }
        #endregion

        #region Internal methods
        internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
        {
            try
            {
                // If this type has no public property with that name, the call ends without
                // touching any tooltip.
                PropertyInfo? property = GetType().GetProperty(propertyName);
                if (property is not null)
                {
                    // Also returns when the property holds null, so an unassigned tooltip property
                    // gets no tooltip.
                    if (property.GetValue(this) is not GTAdminParameterToolTip toolTip)
                        return;

                    // Title and default are overwritten with empty text on every call, so text
                    // from an earlier call does not remain.
                    toolTip.SetTitle("");
                    toolTip.SetDefaultValue(string.Empty, string.Empty);

                    var translationObj = ParameterTranslation[propertyName];
                    // With no translation entry, the parameter and value are blanked, which leaves
                    // an empty tooltip.
                    if (translationObj is null)
                    {
                        toolTip.SetParameter(string.Empty);
                        toolTip.SetValue(string.Empty, string.Empty);
                        return;
                    }

                    toolTip.SetParameter(translationObj.PropertyName);

                    // A non-empty project value wins and skips the database. For example, "C:\ptc"
                    // is shown under the Creo project label.
                    if (!projectValue.IsEmpty())
                        toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_Project"), projectValue);
                    else
                    {
                        // Reloads the stored project by _project.IntProjectId. Without SetProject
                        // this throws, and the empty catch below absorbs it.
                        var creoProject = (GTCreoProjectDto)new GTCreoDatabase()
                                        .GetProjectById(_project.IntProjectId).Clone();

                        // From usergroup
                        var usergroupValue = creoProject
                            .GetType().GetProperty(translationObj.TblPropertyName)?.GetValue(creoProject)?.ToString() ?? string.Empty;
                        // The value is read by reflection through TblPropertyName. A missing
                        // property or a null value becomes an empty string and falls through to
                        // the next source.
                        if (!usergroupValue.IsEmpty())
                        {
                            toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_UserGroup"), usergroupValue);
                            return;
                        }

                        // From computergroup
                        var computergroupValue = creoProject
                            .GetType().GetProperty(translationObj.TblPropertyName)?.GetValue(creoProject)?.ToString() ?? string.Empty;
                        if (!computergroupValue.IsEmpty())
                        {
                            toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_ComputerGroup"), computergroupValue);
                            return;
                        }

                        // From global
                        creoProject.MergeWithSysEnv(new GTCreoDatabase().GetSystemEnv(1L));

                        // Reads the same property after the merge. The global label is set even
                        // when this value is empty.
                        var globalValue = creoProject
                            .GetType().GetProperty(translationObj.TblPropertyName)?.GetValue(creoProject)?.ToString() ?? string.Empty;
                        toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Global"), globalValue);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes this instance to the shared helper so the lookup uses this type's properties.
        /// </summary>
        internal override GTAdminParameterToolTip GetToolTip(string propertyName)
        {
            return GetToolTip(this, propertyName);
        }
        #endregion
    }
}
