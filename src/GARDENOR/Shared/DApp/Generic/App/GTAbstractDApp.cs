/*
 * Provides the common base of a runnable application: it holds the application definition, a
 * process task of type X created at construction, an error state, and lazily loaded shared
 * contexts. View model requests are passed on to the handler that derived classes assign. Start-up
 * work is left to the abstract validate, before-start, start and after-start methods. A null
 * definition yields an object without a process task. A definition that reports errors makes
 * construction fail.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GARDENOR.Context;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ValidationContext;
using NLog;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.Util;

namespace GARDENOR.Shared.DApp.Generic.App
{
    public abstract class GTAbstractDApp<A, D, X, P, S, M, Lc> : IGTApp<P, S, M, Lc> where A : class, IGTApp<P, S, M, Lc> where D : class, IGTAppDefinition where X : GTGenericProcessTask<A, P, S, M, Lc> where P : class, IGTProjectConfiguration where S : class, Database.Model.Templates.System.IGTHasStandardSystemEnvs where M : class, IGTViewModelHandler where Lc : GTAbstractLicenseContext
    {
        /// <summary>
        /// The logger is named after the application type, not after this generic class.
        /// </summary>
        [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
        protected readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        protected GTErrorObject ErrorObject;
        protected X Process;
        /// <summary>
        /// Holds extra environment entries for the application; it starts empty and is never
        /// replaced.
        /// </summary>
        public Dictionary<string, string> AdditionalEnv { get; } = new Dictionary<string, string>();
        protected GTAppContext AppContext => GTContextProvider.AppContext;
        public D AppDefinition { get; }

        public bool Borrow { get; set; }

        protected GTGlobals Globals => _globalsLazy.Value;

        protected GTStarterContext StarterContext => _starterContextLazy.Value;
        private GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        protected GTSyncContext SyncContext => _syncContextLazy.Value;
        protected GTUserContext UserContext => _userContextLazy.Value;
        private GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;

        protected GTValidationContext ValidationContext => _validationContextLazy.Value;
        public M ViewModelHandler { get; protected set; }

        /// <summary>
        /// Each context is taken from the context provider's shared lazy loaders and resolved on
        /// first access through the matching property.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
        private readonly Lazy<GTUserContext> _userContextLazy = GTContextProvider.LazyLoadContext.UserContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

        protected GTAbstractDApp(D appDefinition)
        {
            // The definition is stored before the null check, so AppDefinition is null and Process
            // stays unset when no definition was given.
            AppDefinition = appDefinition;

            // If the Definition is null, this app cannot be initialized and is not considered for processes through remotely call
            if (Equals(appDefinition, default(D))) return;
            // Check definition for errors
            if (appDefinition.HasErrors())
                throw new GTValidationException("ERR-7", "No valid application found.", GTErrorObject.GTSeverity.Error);

            // ConfigureProcess calls the abstract GetExecutionDir and GetExecutionFile, which run
            // in the derived class before its own constructor body has executed.
            ConfigureProcess();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string ResolveSetting(string setting)
        {
            try
            {
                // Any exception, including the one thrown when Process was never created, returns
                // the setting unchanged.
                return Process.ResolveSetting(setting);
            }
            catch
            {
                return setting;
            }
        }

        public IGTAppDefinition GetAppDefinition()
        {
            return AppDefinition;
        }

        public virtual GTProjectGroup GetAutoGroup()
        {
            return AppDefinition.GetAutoGroup();
        }

        public long GetComparableVersion()
        {
            return AppDefinition.GetComparableVersion();
        }

        public string GetRelease()
        {
            // Returns an empty string when there is no definition or it gives no release;
            // GetVersion below behaves the same way.
            return AppDefinition?.GetRelease() ?? string.Empty;
        }

        public string GetVersion()
        {
            return AppDefinition?.GetVersion() ?? string.Empty;
        }

        public void SetError(GTErrorObject error = null)
        {
            ErrorObject = error;
        }

        public bool HasErrors()
        {
            // Only severities other than Ok and Warning count as errors. A null error object means
            // no error, and HasWarnings reports warnings separately.
            return ErrorObject != null && ErrorObject.Severity != GTErrorObject.GTSeverity.Ok && ErrorObject.Severity != GTErrorObject.GTSeverity.Warning;
        }

        /// <summary>
        /// Entfernt die aktuellen ViewModels
        /// </summary>
        protected void ClearViewModels()
        {
            try
            {
                // Failures while clearing are logged at debug level and swallowed.
                ViewModelHandler.ClearViewModels();
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the Process task is released, and only if it implements IDisposable.
            if (!disposing) return;

            (Process as IDisposable)?.Dispose();
        }

        /// <summary>
        /// To provide the framework with required config files infos.
        /// </summary>
        /// <param name="type">session type</param>
        /// <param name="file">file to get the object for</param>
        /// <returns></returns>
        public GTProjectOptionsInfo GetCproViewModelForConfigFile(GTConfigProType type, string file)
        {
            return ViewModelHandler.GetCproViewModelForConfigFile(type, file);
        }

        public GTErrorObject GetError()
        {
            return ErrorObject;
        }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetUnitViewModel(GTConfigProType type)
        {
            return ViewModelHandler.GetUnitViewModel(type);
        }

        /// <summary>
        /// Gets the GTConfig ViewModel
        /// </summary>
        public GTGenericConfigViewModel GetViewModel(GTConfigProType type)
        {
            return ViewModelHandler.GetViewModel(type);
        }

        public bool HasWarnings()
        {
            return ErrorObject?.Severity == GTErrorObject.GTSeverity.Warning;
        }

        internal GTProjectOptionsInfo AddToConfigViewModel(IGTGenericProject prj, GTConfigProType type, string file, GTProjectOptionsCustomizationContext customizationContext)
        {
            return ViewModelHandler.AddToConfigViewModel(prj, type, file, customizationContext);
        }

        /// <summary>
        /// Finds an static or existing ProjectOptionsInfo object
        /// </summary>
        internal GTProjectOptionsInfo FindInfoModel(string file, FileInfo fileInfo, GTConfigProType type)
        {
            return ViewModelHandler.FindInfoModel(file, fileInfo, type);
        }

        private void ConfigureProcess()
        {
            // Activator.CreateInstance<X> needs X to have a public parameterless constructor. The
            // task is configured right after it is created.
            Process = Activator.CreateInstance<X>();
            // In admin state the task is pointed at the system temp folder and test.bat instead of
            // the real executable.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
                Process.Configure(Path.GetTempPath(), "test.bat");
            else
                Process.Configure(GetExecutionDir(), GetExecutionFile());
        }

        public abstract string GetExecutionDir();
        public abstract string GetExecutionFile();

        public abstract void OnAfterStart(IGTProject<P, S, M, Lc> prj);
        public abstract void OnBeforeStart(IGTProject<P, S, M, Lc> prj);
        public abstract void OnStart(IGTProject<P, S, M, Lc> prj);
        public abstract void OnValidate(IGTProject<P, S, M, Lc> prj);


        /// <summary>
        /// The finalizer also calls Dispose(true) and ignores any exception, because an exception
        /// thrown in a finalizer would end the process.
        /// </summary>
        ~GTAbstractDApp()
        {
            try
            {
                Dispose(true);
            }
            catch
            {
            }
        }
    }
}
