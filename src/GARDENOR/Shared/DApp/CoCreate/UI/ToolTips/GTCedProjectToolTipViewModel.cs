/*
 * Fills the tooltip objects exposed as properties with a parameter name, a source label and a
 * value for one project setting. SetProject must run first, because the fallback path loads the
 * stored project by its Id; a null project throws there, and the catch swallows it.
 * GenerateTooltip finds the target tooltip by reflection on the property name. For the value it
 * prefers the one passed in, then the stored project's column, and last the project merged with
 * the system environment.
 */
using App_CED.Database;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using Shared.Extensions;
using Shared.i18n;

namespace GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public partial class GTCedProjectToolTipViewModel : GTAbstractToolTipViewModel
{
    /// <summary>
    /// Set by SetProject and read only when no value is passed in, to reload the stored record.
    /// </summary>
    private GTTblCedProjectDTO _project;

    #region Properties

    /// <summary>
    /// Each property name is used both for GenerateTooltip's reflection lookup and as a key into
    /// ParameterTranslation.
    /// </summary>
    public GTAdminParameterToolTip Comment { get; set; }
    public GTAdminParameterToolTip CorpDir { get; set; }
    public GTAdminParameterToolTip DisplayName { get; set; }
    public GTAdminParameterToolTip InstallDir { get; set; }
    public GTAdminParameterToolTip IsHidden { get; set; }
    public GTAdminParameterToolTip WmdtProfile { get; set; }
    public GTAdminParameterToolTip WorkDir { get; set; }

    #endregion

    #region Methods

    public void SetProject(GTTblCedProjectDTO prj) { _project = prj; }

    #endregion

    #region Privat methods

    internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
    {
        try
        {
            var pi = GetType().GetProperty(propertyName);
            // A name that matches no property, or whose property holds no tooltip, leaves
            // everything untouched.
            if (pi?.GetValue(this) is not GTAdminParameterToolTip temp)
                return;

            // Title and default are reset first so text from an earlier call does not remain.
            temp.SetTitle("");
            temp.SetDefaultValue(string.Empty, string.Empty);
            var param = ParameterTranslation[propertyName];
            if (param == null)
            {
                temp.SetParameter(string.Empty);
                temp.SetValue(string.Empty, string.Empty);
            }
            else
            {
                temp.SetParameter(param.PropertyName);
                // A non-empty passed value wins and gets the project label.
                if (!projectValue.IsEmpty())
                {
                    temp.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_Project"), projectValue);
                }
                else
                {
                    var mProject =
                        (GTTblCedProjectDTO)new GTCedDatabase().GetProjectById(_project.Id)?.Clone();

                    // If the project is not found, the method returns after setting only the
                    // parameter name.
                    if (mProject == null)
                        return;

                    // Reads the column named by TblPropertyName via reflection; a missing column
                    // or a null value gives an empty string.
                    var value = mProject.GetType().GetProperty(param.TblPropertyName)?.GetValue(mProject)?.ToString() ??
                                string.Empty;

                    if (!value.IsEmpty())
                    {
                        temp.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_UserGroup"), value);
                        return;
                    }

                    value = mProject.GetType().GetProperty(param.TblPropertyName)?.GetValue(mProject)?.ToString() ??
                            string.Empty;

                    if (!value.IsEmpty())
                    {
                        temp.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_ComputerGroup"), value);
                        return;
                    }

                    // The merge with the system environment record for id 1 applies only when the
                    // column was empty. The result gets the global label even if it is still
                    // empty.
                    mProject.CedMergeWithSysEnv(new GTCedDatabase().GetSystemEnv(1));
                    value = mProject.GetType().GetProperty(param.TblPropertyName)?.GetValue(mProject)?.ToString() ??
                            string.Empty;

                    temp.SetValue(GTLangUtil.GetTranslation("Tooltip_Global"), value);
                }
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Delegates to the shared static lookup, passing this instance.
    /// </summary>
    internal override GTAdminParameterToolTip GetToolTip(string propertyName)
    {
        return GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
    }

    #endregion
}
