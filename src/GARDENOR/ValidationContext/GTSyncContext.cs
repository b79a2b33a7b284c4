/*
 * Keeps the sync server list and starts or stops the file sync job on the shared Quartz scheduler.
 * StartSynchronization must run before StopSynchronization, since only Start creates
 * FileSyncerJob.
 */
using System.Collections.Generic;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.Quartz;
using GARDENOR.Sync;
using PostSharp.Patterns.Threading;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using System;

namespace GARDENOR.ValidationContext;

public class GTSyncContext
{
    private readonly Lazy<GTValidationContext> _validationContextLazy;
    private List<GTSyncServerDto> _syncServer;

    public GTSyncContext()
    {
        // Only the Lazy is stored, so the validation context is not resolved until synchronization
        // starts.
        _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;
        // Reads the initial list from "lang.default.xaml", as ResetSyncServer does.
        _syncServer =  GTSyncServerUtil.GetCurrentSyncServerList("lang.default.xaml");
    }

    public GTFileSyncerJob FileSyncerJob { get; set; }

    public List<GTSyncServerDto> GetSyncServer => _syncServer;

    public bool ServerNotReachable { get; set; }

    public List<GTSyncServerDto> TestSyncServer { get; set; } = null;

    private GTValidationContext ValidationContext => _validationContextLazy.Value;


    /// <summary>
    /// PostSharp's [Dispatched] routes this call to a dispatcher thread instead of running it on
    /// the caller's thread.
    /// </summary>
    [Dispatched]
    public void ResetSyncServer()
    {
        _syncServer = GTSyncServerUtil.GetCurrentSyncServerList("lang.default.xaml");
    }

    public void StartSynchronization()
    {
        // Each call builds a new job from the current server list and the standard system
        // environments, then blocks until the scheduler has started it.
        FileSyncerJob = new GTFileSyncerJob(GetSyncServer,
            ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>());

        GTQuartzScheduler.GetInstance().StartJobAsync(FileSyncerJob.Job, FileSyncerJob.Trigger, true).Wait();
    }

    public void StopSynchronization()
    {
        FileSyncerJob.Stop();
    }
}
