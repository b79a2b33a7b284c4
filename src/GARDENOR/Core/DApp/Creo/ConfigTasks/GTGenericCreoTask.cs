/*
 * Abstract base for Creo tasks that only fixes the generic task's type parameters to the Creo
 * application, project DTO, system environment, view-model handler and license context types.
 */
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using JetBrains.Annotations;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
#pragma warning disable
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal abstract class GTGenericCreoTask : GTGenericTask<GTCreoApp, GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoViewModelHandler, GTCreoLicenseContext>
    {
        /// <summary>
        /// Generic constructor.
        /// </summary>
        protected GTGenericCreoTask()
        {
        }
    }
}
