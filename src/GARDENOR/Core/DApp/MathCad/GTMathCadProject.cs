/*
 * Holds a MathCad project for the generic project framework. It builds its view model on demand
 * from the app's handler and falls into the MathCad grouping by default. It does nothing on
 * revalidation.
 */
using PostSharp.Patterns.Model;
using GARDENOR.Core.DApp.KeyVR;
using GARDENOR.Shared.Const;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.KeyVR;
using GARDENOR.Shared.DApp.MathCad.UI;
using GARDENOR.Shared.DApp.Project;
using GARDENOR.Shared.DB.DTO;
using Shared.Enums;
using System.Windows;
using System.Windows.Controls;
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Messages.Impl;
using Shared.Messages;

namespace GARDENOR.Core.DApp.MathCad
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTMathCadProject : GTGenericProject<GTCreoProjectDto, GTMathCadApp, IGTAutoProjectSystemEnvs, GTMathCadViewModelHandler, GTMathCadUiCreator, GTAutoProjectLicenseContext>
    {
        public GTMathCadProject(GTMathCadApp app, GTCreoProjectDto prj, IGTAutoProjectSystemEnvs sysEnv, GTAutoProjectLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
        }

        public override void CreateViewModel(GTMathCadApp app)
        {
            // Both assignments use ??=, so repeated calls keep the first handler and model, and an
            // existing handler is never replaced by the app's.
            Model ??= app.ViewModelHandler;
            // The model gets this project and the app, which links the view model back to both.
            Model.AppViewModel ??= new GTMathCadModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.MathCad;
        }

        /// <summary>
        /// Nothing is checked for MathCad projects, whatever the fullValidation flag says.
        /// </summary>
        public override void ReValidateModel(bool fullValidation)
        {
            return;
        }
    }
}
