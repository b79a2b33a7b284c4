/*
 * Keeps the app definitions and project validation in step with the local database. Init stores
 * the local-mode flag, subscribes to GTLoadProjectsMessage and GTDatabaseLoaded, and runs one
 * forced validation; each later message runs DoValidation again. When sync is active on a
 * reachable server, or local mode is on, only the definitions are reread. Otherwise the Validation
 * app status is set, the entities are rebuilt if the database file changed, the system environment
 * is reset, the definitions are reread, the cache is filled on the UI thread and the projects are
 * validated.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using GARDENOR.Context;
using GARDENOR.Core.DApp;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace GARDENOR.Shared.DApp;

/// <summary>
/// Responsible for DApp definition and database consistency validation.
/// </summary>
public class GTProjectLifeCycleManager : IDisposable
{
    private readonly GTAppDefinitionBuilder _appBuilder;
    private readonly GTProjectBuilder _prjBuilder;
    private readonly SemaphoreSlim _semaphore;
    private readonly GTSystemEnvHandler _systemEnv;

    private bool _disposed;

    //switch to local mode - skip validation
    private bool _switchToLocal;

    public GTProjectLifeCycleManager(GTAppDefinitionBuilder appBuilder, GTProjectBuilder prjBuilder, GTSystemEnvHandler systemEnv)
    {
        _appBuilder = appBuilder;
        _prjBuilder = prjBuilder;
        _systemEnv = systemEnv;
        _semaphore = new SemaphoreSlim(1);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            _semaphore?.Dispose();
        }

        _disposed = true;
    }

    /// <summary>
    /// Must be called before any message can trigger validation, because it stores the local-mode
    /// flag that DoValidation reads.
    /// </summary>
    public void Init(bool switchToLocal, bool syncRunning)
    {
        _switchToLocal = switchToLocal;
        GTMessenger.Register<GTLoadProjectsMessage>(this, Create);
        GTMessenger.Register<GTDatabaseLoaded>(this, Create);
        // The start-up pass always forces a full reread of the definitions, whatever the later
        // messages request.
        DoValidation(true, syncRunning);
    }

    private void CheckDb()
    {
        // Hashes the database file with MD5 and rebuilds the entities when the stored DbHash is
        // null or differs byte for byte, for example after the file was replaced on disk.
        var sutDb = GTContextProvider.LazyLoadContext.SutDbContext.Value;
        var filePath = sutDb.Db.DatabasePath;
        byte[] dbHash;
        using (MD5 md5 = MD5.Create())
        {
            using FileStream stream = File.OpenRead(filePath);
            dbHash = md5.ComputeHash(stream);
        }

        if (sutDb.Db.DbHash == null || !sutDb.Db.DbHash.SequenceEqual(dbHash))
        {
            sutDb.Db.CreateEntities();
        }
    }

    private bool CheckSyncRunning(bool syncRunning)
    {
        // An unreachable server overrides every sync flag, so the full validation path runs even
        // while the InitSync or SyncRunning status is set.
        if (GTContextProvider.LazyLoadContext.SyncContext.Value.ServerNotReachable)
        {
            return false;
        }

        // True when the caller reports sync as running, or when the app status holds InitSync or
        // SyncRunning.
        return syncRunning || GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.InitSync) ||
            GTContextProvider.AppContext.AppStatus.Contains(GTAppStates.SyncRunning);
    }

    private void Create(object recipient, GTLoadProjectsMessage message)
    {
        DoValidation(true, false);
    }

    private void Create(object recipient, GTDatabaseLoaded message)
    {
        // CompleteRefresh decides whether the definitions are forced. The callback fires only
        // after validation returns, so the sender resumes against validated data.
        DoValidation(message.CompleteRefresh, false);
        message.InvokeCallback();
    }

    private void DoValidation(bool force, bool syncRunning)
    {
        // Local mode skips the whole validation block, the database hash check included.
        if (CheckSyncRunning(syncRunning) || _switchToLocal)
        {
            _appBuilder.ReadDefinitions(force);
            return;
        }

        GTMessenger.Send(new GTAddAppStatus(GTAppStates.Validation));

        //precheck database in case of replaced file which must be sync from server
        CheckDb();
        _systemEnv.Reset();
        _appBuilder.ReadDefinitions(force);
        // FillCache runs through the UI dispatcher, and Wait blocks this thread until it finishes,
        // so DoValidateProjects starts with a filled cache.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.FillCache();
        }).Wait();
        _prjBuilder.DoValidateProjects(force);
        GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.Validation));
    }
}
