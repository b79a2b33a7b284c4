/*
 * Builds admin-parameter tooltips for a SolidWorks project. Each public GTAdminParameterToolTip
 * property is found by name through reflection and filled with a source label and a value.
 * SetProject must be called before GenerateTooltip, because the database lookup uses the stored
 * project's id. A value passed in by the caller takes precedence. Otherwise the project is
 * reloaded from the database and its matching property is read, and as a last step it is merged
 * with the system environment to show the global value.
 */
using Database.Model.Templates.System;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.i18n;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.ViewModel;

namespace GARDENOR.Shared.DApp.SolidWorks.UI.ToolTips;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTSolidWorksProjectToolTipViewModel : GTAbstractToolTipViewModel
{
    /// <summary>
    /// Set only by SetProject; GenerateTooltip reads its ProjectId, so if it is null the catch
    /// block ends the call with the tooltip only partly filled.
    /// </summary>
    private IGTSwxProject _project;

    /// <summary>
    /// Property names must match the names passed to GenerateTooltip, since that method finds them
    /// by reflection; a name without a matching property produces no tooltip.
    /// </summary>
    public GTAdminParameterToolTip Comment { get; set; }
    public GTAdminParameterToolTip DataDir { get; set; }
    public GTAdminParameterToolTip DisplayName { get; set; }
    public GTAdminParameterToolTip ExternStartCmd { get; set; }
    public GTAdminParameterToolTip ExternStartCmdArgs { get; set; }
    public GTAdminParameterToolTip InstallDir { get; set; }
    public GTAdminParameterToolTip IsHidden { get; set; }
    public GTAdminParameterToolTip IsLocked { get; set; }
    public GTAdminParameterToolTip Lang { get; set; }
    public GTAdminParameterToolTip Pdm { get; set; }
    public GTAdminParameterToolTip ProjectDir { get; set; }
    public GTAdminParameterToolTip ProjectImage { get; set; }
    public GTAdminParameterToolTip ProjectName { get; set; }
    public GTAdminParameterToolTip Release { get; set; }
    public GTAdminParameterToolTip SortPos { get; set; }
    public GTAdminParameterToolTip StartupFolder { get; set; }
    public GTAdminParameterToolTip UseProjectGroups { get; set; }

    public void SetProject(IGTSwxProject prj)
    {
        _project = prj;
    }

    internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
    {
        try
        {
            // Finde das Tooltip-Property
            if (GetType().GetProperty(propertyName)?.GetValue(this) is not GTAdminParameterToolTip toolTip)
                return;

            // Clears the output of an earlier call, so a reused tooltip never keeps a stale title
            // or default.
            toolTip.SetTitle("");
            toolTip.SetDefaultValue(string.Empty, string.Empty);

            // Lokal
            var translation = ParameterTranslation[propertyName];
            // Without a translation entry, the parameter and value are blanked instead of keeping
            // older text.
            if (translation == null)
            {
                toolTip.SetParameter(string.Empty);
                toolTip.SetValue(string.Empty, string.Empty);
                return;
            }

            toolTip.SetParameter(translation.PropertyName);

            // Projekt
            if (!projectValue.IsEmpty())
            {
                toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_Project"), projectValue);
                return;
            }

            // Hole Projekt aktuell aus der Db. So kann man auch direkt mehrfach Änderungen vornehmen und die Ausgabe ist stimmig.
            var projectTmp = (IGTSwxProject?)new GTSolidWorksDatabase().GetProjectById(_project.ProjectId)?.Clone();
            // If the project is not found, the tooltip keeps only its parameter name.
            if (projectTmp == null)
                return;

            // Benutzergruppe
            var value = projectTmp.GetType().GetProperty(translation.TblPropertyName)?.GetValue(projectTmp)?.ToString() ?? string.Empty;
            if (!value.IsEmpty())
            {
                toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_UserGroup"), value);
                return;
            }

            // PC-Gruppe
            value = projectTmp.GetType().GetProperty(translation.TblPropertyName)?.GetValue(projectTmp)?.ToString() ?? string.Empty;
            if (!value.IsEmpty())
            {
                toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Creo_ComputerGroup"), value);
                return;
            }

            // Global
            projectTmp.SolidWorksMergeWithSysEnv(new GTSolidWorksDatabase().GetSystemEnv(1L));
            value = projectTmp.GetType().GetProperty(translation.TblPropertyName)?.GetValue(projectTmp)?.ToString() ?? string.Empty;
            toolTip.SetValue(GTLangUtil.GetTranslation("Tooltip_Global"), value);
        }
        catch
        {
            // Egal
        }
    }

    /// <summary>
    /// Delegates to the shared static lookup and passes this instance.
    /// </summary>
    internal override GTAdminParameterToolTip GetToolTip(string propertyName)
    {
        return GTAbstractToolTipViewModel.GetToolTip(this, propertyName);
    }
}
