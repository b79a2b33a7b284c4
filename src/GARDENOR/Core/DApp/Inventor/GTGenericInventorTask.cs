/*
 * Fixes the generic task base to the Inventor app, project, environment, view-model handler and
 * license types, adding no behaviour of its own.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.DApp.Inventor.UI;

namespace GARDENOR.Core.DApp.Inventor;

public abstract class GTGenericInventorTask : GTGenericTask<GTInventorApp, IGTInvProject, IGTInvSystemEnvs,
    GTInventorViewModelHandler, GTInventorLicenseContext>
{
    protected GTGenericInventorTask()
    {
    }
}
