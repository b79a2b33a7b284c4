/*
 * Binds the generic task's type parameters to the SolidWorks app, project, environments,
 * view-model handler and license context.
 */
using GARDENOR.Shared.DApp.Generic;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.DApp.SolidWorks.UI;

namespace GARDENOR.Core.DApp.SolidWorks;

public abstract class GTGenericSolidWorksTask : GTGenericTask<GTSolidWorksApp, IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext>
{
}
