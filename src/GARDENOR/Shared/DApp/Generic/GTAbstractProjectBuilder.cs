/*
 * Builds project objects from the configurations a subclass supplies, filtered by command-line
 * arguments and gated by an activity check and a builder license check. Create and CreateOne test
 * IsActive first and the license second; a failure gives an empty list or null respectively.
 * DoCreate resets the license context, clears the license-timeout status, selects configurations
 * by the p and pui arguments (ignored in Admin mode) and hands them to CreateAllProjects. The
 * shared contexts are resolved lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Context;
using GARDENOR.License;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.Util;
using GARDENOR.ValidationContext;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.License;

namespace GARDENOR.Shared.DApp.Generic
{
    public abstract class GTAbstractProjectBuilder<Lc, Pc> :
        IGTProjectBuilder<Pc>, IGTGenericProjectBuilder
        where Lc : GTAbstractLicenseContext
        where Pc : class, IGTProjectConfiguration
    {
        #region VARS

        /// <summary>
        /// Each Lazy is taken from the provider when the builder is constructed; its Value is read
        /// only when the matching property is used.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        /// <summary>
        /// Passed to GTLicenseManager.CheckBuilderLicense before any project is built.
        /// </summary>
        protected readonly Lc LicContext;

        #endregion VARS

        #region CTOR

        protected GTAbstractProjectBuilder(Lc licContext)
        {
            LicContext = licContext;
        }

        #endregion CTOR

        #region METHODS

        protected GTAppContext AppContext => GTContextProvider.AppContext;

        protected GTGlobals Globals => _globalsLazy.Value;

        protected GTStarterContext StarterContext => _starterContextLazy.Value;

        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

        protected GTSyncContext SyncContext => _syncContextLazy.Value;

        protected GTUserContext UserContext => _userContextLazy.Value;

        protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;
        public abstract IGTGenericProject DoCreateOne(Pc prj);
        protected GTValidationContext ValidationContext => _validationContextLazy.Value;

        public IEnumerable<IGTGenericProject> Create(bool force)
        {
            // The || short-circuits, so the license is not checked while the builder is inactive;
            // both failures give an empty list rather than null.
            if (!IsActive() || !CheckLicense())
            {
                return new List<IGTGenericProject>();
            }

            return DoCreate(force);
        }

        protected abstract List<IGTGenericProject> CreateAllProjects(List<Pc> projects);

        public IGTGenericProject CreateOne(Pc prj)
        {
            // Unlike Create, a failure here returns null, so callers must check for it.
            if (!IsActive() || !CheckLicense())
            {
                return null;
            }

            return DoCreateOne(prj);
        }

        public List<IGTGenericProject> DoCreate(bool force)
        {
            // Sent before any projects are chosen: force is carried into the license-context
            // reset, and any earlier LicTimeout status is removed.
            GTMessenger.Send(new GTResetPtcLicenseContext(force));
            GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.LicTimeout, null));
            
            // In Admin mode both arguments are treated as empty, so every project from GetProjects
            // is built regardless of the command line.
            string selectedProject = AppContext.AppStatus.Contains(GTAppStates.Admin) ? string.Empty : GetProjectFromCmdArgs();
            string shownProjects = AppContext.AppStatus.Contains(GTAppStates.Admin) ? string.Empty : GetProjectUiFromCmdArgs();
            
            // With neither argument given, all projects are taken; otherwise the list starts empty
            // and only the matches found below are added.
            List<Pc> projects = selectedProject.IsEmpty() && shownProjects.IsEmpty() ? GetProjects() : new List<Pc>();
            
            if (!selectedProject.IsEmpty())
            {
                // Matches the exact name, ignoring case; GetProjects is called again for each
                // argument that is given, so it runs at most twice per DoCreate.
                projects.AddRange(GetProjects()
                    .Where(x => string.Equals(x.ProjectName, selectedProject, StringComparison.OrdinalIgnoreCase)));
            }

            if (!shownProjects.IsEmpty())
            {
                // pui is a comma-separated list with one space removed on either side of each
                // comma: "A , B" becomes "A, B", then "A,B", and matches A and B ignoring case. A
                // project named by both p and pui is added twice, because nothing removes
                // duplicates.
                projects.AddRange(GetProjects()
                    .Where(x => shownProjects.Replace(" ,", ",").Replace(", ", ",").Split(',')
                        .Contains(x.ProjectName, StringComparer.OrdinalIgnoreCase)));
            }

            return CreateAllProjects(projects);
        }

        /// <summary>
        /// Supplies every configuration this builder knows about; DoCreate filters this list by the
        /// command-line arguments.
        /// </summary>
        protected abstract List<Pc> GetProjects();

        /// <summary>
        /// The prefixed "gardenor:p" argument wins; "p" is read only when the prefixed one is
        /// empty.
        /// </summary>
        protected string GetProjectFromCmdArgs()
        {
            string selectedProject = AppContext.CmdArgs.GetCmdArg("gardenor:p");

            if (selectedProject.IsEmpty())
            {
                selectedProject = AppContext.CmdArgs.GetCmdArg("p");
            }

            return selectedProject;
        }

        /// <summary>
        /// Same precedence as for the single project: "gardenor:pui" first, then "pui".
        /// </summary>
        protected string GetProjectUiFromCmdArgs()
        {
            string shownProjects = AppContext.CmdArgs.GetCmdArg("gardenor:pui");

            if (shownProjects.IsEmpty())
            {
                shownProjects = AppContext.CmdArgs.GetCmdArg("pui");
            }

            return shownProjects;
        }

        protected virtual bool IsActive()
        {
            return true;
        }

        protected bool IsProjectGivenInCmdArgs()
        {
            return !AppContext.CmdArgs.ContainsKey("p") && !AppContext.CmdArgs.ContainsKey("gardenor:p");
        }

        protected static bool UserHasProjectRights(long prjId, GTProjectType prjType)
        {
            return GTRightUtil.CheckHasProjectRights(prjId, prjType);
        }

        private bool CheckLicense()
        {
            return GTLicenseManager.CheckBuilderLicense(LicContext);
        }

        #endregion METHODS
    }
}
