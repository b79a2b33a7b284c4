/*
 * Wraps a stored project configuration P as an auto project, building its view model M and UI
 * creator C by reflection. The constructor creates the model, then the UI creator from the model's
 * app view model, then, outside admin mode, has the app validate the project and records the
 * outcome in IsValid and ErrorObject. Key, names and flags are read from the configuration, UI
 * areas from the UI creator, and group positions from the database on request.
 */
using AutoProjectApp.DApp;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using System;
using System.Windows;

namespace GARDENOR.Shared.DApp.Project
{
    public abstract class GTGenericProject<P, A, S, M, C, Lc> : GTAbstractProject<A, P, S, M, Lc>
        where P : class, IGTProjectConfiguration
        where A : class, IGTApp<P, S, M, Lc>
        where S : class, IGTHasStandardSystemEnvs
        where M : class, IGTViewModelHandler
        where C : class, IGTAppUiCreator
        where Lc : GTAbstractLicenseContext
    {
        private readonly C _uiCreator;

        private UIElement _cui;

        private string _displayName;

        /// <summary>
        /// The UI creator is made by reflection from the app view model, so C needs a public
        /// constructor taking that model. Outside admin mode the app then validates the project,
        /// which prepares its process for the start.
        /// </summary>
        protected GTGenericProject(A app, P prj, S sysEnv, Lc licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
            // Must run before the UI creator is made, because that step reads Model; a model
            // already set is kept.
            CreateViewModel(app);
            _uiCreator = (C)Activator.CreateInstance(typeof(C), Model.GetAppViewModel());
            // In admin mode validation is skipped, so IsValid and ErrorObject keep whatever the
            // base constructor left.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin)) return;
            try
            {
                // Only GTValidationException is caught; any other exception from validation
                // escapes the constructor.
                app.OnValidate(this);
                IsValid = true;
            }
            catch (GTValidationException e)
            {
                IsValid = false;
                ErrorObject = e.ErrorObject;
            }
        }

        /// <summary>
        /// date of the end of the borrowed license
        /// </summary>
        public override string BorrowEndDate { get; set; }

        public override UIElement ConfigArea => _uiCreator.AdmUi;

        public override UIElement CustomizationUi
        {
            get => _uiCreator.Cui;
            set => _cui = value;
        }

        public override string DisplayName
        {
            // A null override falls back to Name, so assigning null restores the default name.
            get => _displayName ?? Name;
            set => _displayName = value;
        }

        public override GTProjectType ProjectType => GTProjectType.AutoProject;

        public override string Release { get; set; }

        public override void CreateViewModel(A app)
        {
            if (Model is null)
            {
                Model = (M)Activator.CreateInstance(typeof(M));
            }
        }

        public override string GetDescription()
        {
            return Prj.ProjectName;
        }

        public override bool GetHidden()
        {
            // Any value other than Yes, including No, counts as not hidden; GetLocked below
            // follows the same rule.
            return Prj.IsHidden == global::Shared.Enums.SUT.GTYesNo.Yes;
        }

        public override UIElement GetInformationUi()
        {
            return _uiCreator.CreateInfoUi(Model.GetAppViewModel());
        }

        public override long GetKey()
        {
            return Prj.ProjectId;
        }

        public override bool GetLocked()
        {
            return Prj.IsLocked == global::Shared.Enums.SUT.GTYesNo.Yes;
        }

        public override string GetName()
        {
            return Prj.DisplayName;
        }

        public override IGTIsSortable GetNewSortableViewModel()
        {
            // Uses the runtime type of the current app view model, which needs a public
            // constructor taking this project and the app.
            return (IGTIsSortable)Activator.CreateInstance(Model.GetAppViewModel().GetType(), this, App);
        }

        public override void RefreshCustomGroups()
        {
            // Cleared first so positions of groups no longer in the database do not linger.
            GroupPosHolder.Clear();
            foreach (var projGroup in SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType))
            {
                GroupPosHolder.Add(projGroup.CpgId, projGroup.Pos);
            }
        }
    }
}
