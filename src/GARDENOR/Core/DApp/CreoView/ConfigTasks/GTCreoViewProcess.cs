/*
 * Adapts the generic auto-project process to Creo View: the base gets the fixed strings
 * "creo_view" and "Creo View", and Configure copies the project's id and license context onto the
 * process.
 */
using AutoProjectApp.DApp;

using Shared;
using Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DB.DTO;


using Shared.Util;
using GARDENOR.Shared.DApp.CreoView.UI;
using Database.Model.Templates.System;

namespace GARDENOR.Core.DApp.CreoView.ConfigTasks
{
    public class GTCreoViewProcess : AutoProjectApp.DApp.GTGenericAutoProjectProcess<GTCreoViewApp, GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext>
  {

    public GTCreoViewProcess() : base("creo_view", "Creo View") { }
    
    /// <summary>
    /// Afterwards Id equals the project's integer id and LicenseContext is the project's own
    /// context object, not a copy made here.
    /// </summary>
    protected override void Configure(IGTBasicProject<GTCreoProjectDto?, Database.Model.Templates.System.IGTAutoProjectSystemEnvs,  AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj, GTCreoViewApp app)
    {
      Id = prj.Prj.IntProjectId;
      LicenseContext = prj.LicenseContext;
    }


  }
}
