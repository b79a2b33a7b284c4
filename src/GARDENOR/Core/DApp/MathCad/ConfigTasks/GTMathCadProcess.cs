/*
 * Connects the MathCad app to the generic auto-project process. The base constructor gets the two
 * strings "mathcad" and "MathCad". Configure copies the project's integer id and its license
 * context onto the process, so the process carries the same identity and licensing as the project
 * it serves.
 */
namespace GARDENOR.Core.DApp.MathCad.ConfigTasks;

#nullable enable

using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using global::Shared.DApp.Generic;
using Shared.DApp.MathCad.UI;
using Shared.DB.DTO;
using Shared.Util;

public class GTMathCadProcess : GTGenericAutoProjectProcess<GTMathCadApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs,
    GTMathCadViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
{
    #region Public constructors

    public GTMathCadProcess() : base("mathcad", "MathCad")
    {
    }

    #endregion Public constructors


    #region Protected methods

    protected override void Configure(IGTBasicProject<GTCreoProjectDto, IGTAutoProjectSystemEnvs, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj, GTMathCadApp app)
    {
        // Id is taken from the project record's IntProjectId, so the process and its project share
        // one integer key.
        Id = prj.Prj.IntProjectId;
        LicenseContext = prj.LicenseContext;
    }
    #endregion Protected methods
}
