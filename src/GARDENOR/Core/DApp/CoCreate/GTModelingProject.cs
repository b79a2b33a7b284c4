/*
 * Represents one modeling project built from a project record, supplying the name, key, image,
 * grouping and UI parts that the generic project base requests. The constructor picks the display
 * image, attaches the app's view-model handler and computes the view model. Outside admin mode, it
 * then applies the stored language customization and has the app validate the project. The
 * information, customization and admin views are built on demand, the first two on the view model
 * set up during construction. Custom group positions are reloaded from the database when
 * requested.
 */
using LibGit2Sharp;
using Shared.DB;
using Shared.DB.Model;
using Shared.Enums;
using Shared.Extensions;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Database.Model.Templates.System;
using GARDENOR.Configurator.UI;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.UI.Admin;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CoCreate
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter")]
    public sealed class GTModelingProject : GTAbstractProject<GTModelingApp, GTTblCedProjectDTO, IGTCedSystemEnvs,
        GTModelingViewModelHandler, GTCedLicenseContext>
    {
        public GTModelingProject(GTModelingApp app, GTTblCedProjectDTO prj, IGTCedSystemEnvs sysEnv, GTCedLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
            DecideImage(prj);
            CreateViewModel(app);
            // In admin mode construction stops here, so neither the language customization nor app
            // validation runs for this project.
            if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin)) return;
            DoCustomizations();
            // GTModelingApp.OnValidate keeps a validation error on the app and on this project.
            app.OnValidate(this);
        }

        public override string BorrowEndDate { get; set; }
        /// <summary>
        /// A new admin control tree is built on every read of this property.
        /// </summary>
        public override UIElement ConfigArea => CreateNewAdminUi();

        private UIElement _cui;
        /// <summary>
        /// Built on the first read and then kept. In admin mode InitCustomView returns null, which
        /// is not cached, so every read tries again.
        /// </summary>
        public override UIElement CustomizationUi { get => _cui ?? (_cui = InitCustomView()); set => _cui = value; }
        private string _displayName;

        /// <summary>
        /// Falls back to the record's display name while no override is set, and assigning null
        /// restores the fallback.
        /// </summary>
        public override string DisplayName { get => _displayName ?? Prj.DisplayName; set => _displayName = value; }
        public bool IsCustomized
        {
            get;
            set;
        }
        public override GTProjectType ProjectType => GTProjectType.Modeling;
        public override string Release { get; set; }

        public override void CreateViewModel(GTModelingApp app)
        {
            // Both assignments only fill in missing values, so repeated calls keep the existing
            // handler and view model. Calc still runs on every call.
            Model ??= app.ViewModelHandler;
            Model.AppViewModel ??= new GTModelingViewModel(this, app);
            Model.AppViewModel.Calc();
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.DirectModeling;
        }

        public override string GetDescription()
        {
            return Prj.Name;
        }

        public override bool GetHidden()
        {
            return false;
        }

        public override UIElement GetInformationUi()
        {
            return new GTModelingInformation(Model.AppViewModel);
        }

        public override long GetKey()
        {
            return Prj.Id;
        }

        public List<string> GetLangToShow(string corpDir, string siteDir)
        {
            return App.GetLangsToShow(SysEnv.FilterLang, corpDir, siteDir);
        }

        public override bool GetLocked()
        {
            return false;
        }

        public override string GetName()
        {
            return Prj.DisplayName;
        }

        public override IGTIsSortable GetNewSortableViewModel()
        {
            return new GTModelingProjectViewModel();
        }

        public override void RefreshCustomGroups()
        {
            // Clearing first makes the holder match the database, dropping groups that are no
            // longer returned. The change notification lets bound views reread the positions.
            GroupPosHolder.Clear();
            foreach (var v in SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType))
            {
                GroupPosHolder.Add(v.CpgId, v.Pos);
            }

            OnPropertyChanged("GroupPos");
        }

        public override void ReValidateModel(bool fullValidation)
        {
           
        }

        private GTGenericAdminControl CreateNewAdminUi()
        {
            var uiContainer = new GTGenericAdminControl();
            var mui = new GTModelingProjectAdminUi(Id);

            uiContainer.AddToContent(mui);

            // The environment settings presenter is keyed by the project id and this concrete
            // project type.
            mui.SetEnvPresenter(new GTPrjEnvSettingsControl(Prj.Id, GetType()));

            return uiContainer;
        }

        private void DecideImage(GTTblCedProjectDTO p)
        {
            // For example, a ProjectImage of "a.png" that exists in the projects image folder
            // yields that combined path. An empty name or a missing file yields the built-in logo
            // resource.
            Img = p.ProjectImage.IsEmpty() || !File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage))
                            ? "/GARDENOR;component/Logos/SolidDesigner.svg" : GTFileUtil.PathCombine(GTAppUtil.GetProjectsImageFolder(), p.ProjectImage);
        }

        private void DoCustomizations()
        {
            if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin))
                return;
            if (Customizations.Count == 0)
                return;
            try
            {
                // First throws when no entry has this key, and the catch below then leaves
                // Prj.Lang and IsCustomized unchanged.
                var lang = Customizations.First(x => x.Key == "cedModelingLang");
                Prj.Lang = lang.Value;
                IsCustomized = true;
            }
            catch
            {
                // ignored
            }
        }

        private GTModelingCustomizationUi InitCustomView()
        {
            if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin))
                return null;
            // Polls every 10 ms until a view model exists, since the customization view cannot be
            // built without one.
            while (Model.AppViewModel == null)
            {
                Thread.Sleep(10);
            }
            return new GTModelingCustomizationUi(Model.AppViewModel);
        }
    }
}
