/*
 * Fixes the generic task base to the free-style app, project, environment, view model and license
 * context types, adding no members.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.FreeStyle.UI;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.Model;

namespace GARDENOR.Core.DApp.FreeStyle.ConfigTasks
{
	internal abstract class GTGenericFreeStyleTask : GTGenericTask<GTFreeStyleApp,
			GTFreeStyleProjectDto, IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
			GTFreeStyleLicenseContext>
	{
	}
}
