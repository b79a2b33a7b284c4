/*
 * Creo View project that creates its view model on first use from the app's handler and reports
 * the Creo View default grouping. Revalidation does nothing for either value of fullValidation.
 */
using LibGit2Sharp;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.CreoView.UI;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Core.DApp.CreoView
{
    /// <summary>
    /// Auto project application for a Creo View project
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTCreoViewProject : GTGenericProject<GTCreoProjectDto, GTCreoViewApp, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, GTCreoViewUiCreator, GTAutoProjectLicenseContext>
    {
        public GTCreoViewProject(GTCreoViewApp app, GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        public override void CreateViewModel(GTCreoViewApp app)
        {
            // ??= keeps any existing Model and AppViewModel, so calling this again never replaces
            // the handler or the view model already bound to the project.
            Model ??= app.ViewModelHandler;
            Model.AppViewModel ??= new GTCreoViewViewModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.CreoView;
        }

        public override void ReValidateModel(bool fullValidation)
        {
        }
    }
}
