/*
 * Base for modeling tasks. It fixes the generic task's type arguments to the modeling app, CED
 * project DTO, CED system env, modeling view-model handler and CED license context.
 */
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.Model;

namespace GARDENOR.Core.DApp.CoCreate
{
    internal abstract class GTGenericModelingTask : GTGenericTask<GTModelingApp, GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext>
    {
        protected GTGenericModelingTask()
        {
        }
    }
}
