/*
 * Holds the single BackgroundWorker that tracks validation and sync progress, handed out through
 * GetInstance to the status bar, which attaches its progress handlers to it. Cancelling asks the
 * worker to stop and, outside validation, asks the application to reload projects unless the admin
 * or project-syncer-only state is active.
 */
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using System.ComponentModel;

namespace GARDENOR.Shared.UI
{
    /// <summary>
    /// Handles progress of validation and overall syncs. Acts like a singleton. Call GetInstance() to get an instance.
    /// </summary>
    internal sealed class GTProgressBarHandler : IDisposable
    {
        private readonly BackgroundWorker _worker;
        private GTAppContext AppContext => GTContextProvider.AppContext;
        /// <summary>
        /// The database contexts are taken from the provider when the instance is built, but they
        /// are only created when the properties are first read.
        /// </summary>
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
        protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

        private GTProgressBarHandler()
        {
            // Cancellation support is required because DoCancel calls CancelAsync, which throws
            // otherwise.
            _worker = new BackgroundWorker {WorkerSupportsCancellation = true};
        }

        public void Dispose()
        {
            _worker.Dispose();
        }

        public void DoCancel()
        {
            GetWorker().CancelAsync();
            if (!AppContext.AppStatus.Contains(GTAppStates.Validation)) SendReloadProject();
        }
        
        /// <summary>
        /// Built eagerly when the class is first used; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly GTProgressBarHandler Instance = new GTProgressBarHandler();

        public static GTProgressBarHandler GetInstance() => Instance;

        internal BackgroundWorker GetWorker()
        {
            return _worker;
        }

        private void SendReloadProject()
        {
            //All but can't be admin and can't just be doing a simple sync
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin)
                && !AppContext.AppStatus.Contains(GTAppStates.ProjectSyncerOnly))
                GTMessenger.Send<GTLoadProjectsMessage>();
        }
    }
}
