/*
 * Wraps a MathCad definition as a runnable app. Its execution directory and executable path both
 * come from the definition. Each lifecycle hook (validate, before start, start, after start) hands
 * the project and this app to the matching method on Process, so the MathCad-specific work of each
 * step lives in the process.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.MathCad.UI;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using GARDENOR.Core.DApp.MathCad.ConfigTasks;
using Shared.DApp.Generic;

#nullable enable

namespace GARDENOR.Core.DApp.MathCad;

public class GTMathCadApp : GTAbstractDApp<GTMathCadApp, GTMathCadAppDefinition,
    GTMathCadProcess, GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs,
    GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
{

    /// <summary>
    /// Only code in the same assembly can set this value; outside callers can only read it.
    /// </summary>
    public string? WorkingDir { get; internal set; }


    #region Public constructors

    public GTMathCadApp(GTMathCadAppDefinition appDefinition) : base(appDefinition)
    {
        // Each app instance gets its own view-model handler here, and projects built on this app
        // can reuse it as their model.
        ViewModelHandler = new GTMathCadViewModelHandler();
    }

    #endregion Public constructors



    #region Public methods as IGTDApp<GTMathCadModel>

    public override string? GetExecutionDir()
    {
        // This is the definition's InstallPath, returned without any check, so it is null when no
        // install path was set.
        return AppDefinition.GetExecutionDir();
    }

    public override string? GetExecutionFile()
    {
        // This combines InstallPath with "MathcadPrime.exe", so the result depends on InstallPath
        // being set first.
        return AppDefinition.GetExecFile();
    }

    public override void OnAfterStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
        // Each hook below follows the same pattern: it forwards the project and this app to the
        // process method of the same phase.
        Process.OnAfterDo(prj, this);
    }

    public override void OnBeforeStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
        Process.OnBeforeDo(prj, this);
    }

    public override void OnStart(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
        Process.OnDo(prj, this);
    }

    public override void OnValidate(IGTProject<GTCreoProjectDto, Database.Model.Templates.System.IGTAutoProjectSystemEnvs, GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
        Process.OnValidate(prj, this);
    }

    #endregion Public methods as IGTDApp<GTMathCadModel>
}
