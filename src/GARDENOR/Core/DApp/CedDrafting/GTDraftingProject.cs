/*
 * Binds the drafting app, its project record, system environments and license context into one
 * project. The project groups under direct drafting and performs no model revalidation.
 */
using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using GARDENOR.Shared.DApp.CedDrafting;
using GARDENOR.Shared.DApp.CedDrafting.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using Database.Model.Templates.System;
using AutoProjectApp.DApp.CedDrafting.UI;
using AutoProjectApp.DApp;

using PostSharp.Patterns.Model;

using Shared;
using Shared.Enums;

namespace GARDENOR.Core.DApp.CedDrafting
{
    [UsedImplicitly]
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTDraftingProject : GTGenericProject<GTCreoProjectDto, GTDraftingApp, IGTAutoProjectSystemEnvs, GTDraftingViewModelHandler, GTDraftingAppUiCreator, GTAutoProjectLicenseContext>
    {
        public GTDraftingProject(GTDraftingApp app, GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        /// <summary>
        /// Both assignments fill only missing values, so repeated calls keep the existing handler
        /// and view model; the handler is the same object the app holds.
        /// </summary>
        public override void CreateViewModel(GTDraftingApp app)
        {
            Model ??= app.ViewModelHandler;
            Model.AppViewModel ??= new GTDraftingViewModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping() => GTProjectGrouping.DirectDrafting;

        /// <summary>
        /// Left empty, so revalidation never changes the model.
        /// </summary>
        public override void ReValidateModel(bool fullValidation)
		{
        }
	}
}
