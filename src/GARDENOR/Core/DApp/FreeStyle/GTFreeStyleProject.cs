/*
 * Models a free-style project on top of the generic project base, supplying its project type,
 * default grouping by apps, view model wiring and a logo image. At construction the icon
 * associated with the app's execution file is saved as a PNG in the config folder, and a built-in
 * SVG path is the fallback. Custom group positions are reloaded from the database by project Id
 * and type. Setting resolution is passed on to the owning app.
 */
using System.Xml.Serialization;
using System.Linq.Expressions;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using PostSharp.Aspects.Advices;
using Newtonsoft.Json;
using Shared.DB;
using Shared.DB.Model;
using Shared.Enums;
using AutoProjectApp.DApp;
using GARDENOR.Shared.DApp.FreeStyle.UI;
using GARDENOR.Shared.DApp.Generic;
using Shared.Util;
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Shared.DApp.Project;
using Database.Model.Templates.System;
using GARDENOR.DApp.FreeStyle.UI.Starter;
using PostSharp.Patterns.Contracts;
using Microsoft.Win32;
using Action = System.Action;
using Array = System.Array;
using Environment = System.Environment;
using Object = System.Object;
using String = System.String;
using Math = System.Math;
using Type = System.Type;
using Thread = System.Threading.Thread;
using NLog;


namespace GARDENOR.Core.DApp.FreeStyle
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed class GTFreeStyleProject : GTGenericProject<GTFreeStyleProjectDto, GTFreeStyleApp,
        IGTFreestyleSystemEnvs, GTFreeStyleViewModelHandler,
        GTFreeStyleUiCreator, GTFreeStyleLicenseContext>
    {
        public GTFreeStyleProject(GTFreeStyleApp app, GTFreeStyleProjectDto prj, IGTFreestyleSystemEnvs sysEnv, GTFreeStyleLicenseContext licenseContext) : base(app, prj, sysEnv, licenseContext)
        {
            // Runs after the base constructor, so Id and App are already set; extraction failures
            // yield the fallback path instead of throwing.
            Img = ExtractImage();
        }

        public override GTProjectType ProjectType => GTProjectType.FreeStyle;

        public override void CreateViewModel(GTFreeStyleApp app)
        {
            // Only missing parts are filled in, so repeated calls keep an existing Model and
            // AppViewModel.
            if (Model == null)
                Model = app.ViewModelHandler;
            if (Model.AppViewModel == null)
                Model.AppViewModel = new GTFreeStyleInfoViewModel(this, app);
        }

        public override GTProjectGrouping GetDefaultGrouping()
        {
            return GTProjectGrouping.Apps;
        }

        public override void RefreshCustomGroups()
        {
            // Clearing first drops positions of groups no longer returned by the database.
            GroupPosHolder.Clear();
            foreach (var entity in SutDbContext.Db.GetAllGroupsForGrouping(Id, ProjectType))
            {
                GroupPosHolder.Add(entity.CpgId, entity.Pos);
            }
        }

        public static String ResolveSutEnvSetting(String setting, GTFreeStyleProject prj)
        {
            // Pure pass-through to the project's app, so prj must not be null.
            return prj.App.ResolveSetting(setting);
        }

        /// <summary>
        /// Intentionally empty: free-style projects perform no model validation here.
        /// </summary>
        public override void ReValidateModel(bool fullValidation)
        {
        }

        private String ExtractImage()
        {
            try
            {
                // The subfolder depends on the "gardenor:admin" command-line argument, so admin
                // and non-admin runs keep separate logo files; the project Id makes the file name
                // unique per project.
                var pathToImage = GTFileUtil.PathCombine(GTAppUtil.GetConfigFolder(null), GTAppUtil.GetAppSystem(),
                    AppContext.CmdArgs.ContainsKey("gardenor:admin") ? "Configurator" : "Starter", Id + ".png");

                var ico = System.Drawing.Icon.ExtractAssociatedIcon(App.GetExecutionFile());

                // Without an associated icon no PNG is written.
                if (ico == null)
                    return "Logos/FreeStyle.svg";

                using (var map = ico.ToBitmap())
                {
                    // Saving to the same per-project path replaces any earlier logo.
                    map.Save(pathToImage, System.Drawing.Imaging.ImageFormat.Png);

                    return pathToImage;
                }
            }
            catch
            {
                // Any failure, such as a missing folder or unreadable executable, falls back to
                // the bundled logo.
                return "Logos/FreeStyle.svg";
            }
        }
    }
}
