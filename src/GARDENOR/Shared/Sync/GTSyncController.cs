/*
 * A Quartz job that restarts synchronization when the last recorded sync is older than a
 * configured number of minutes and the application status flags allow it. It reads the interval
 * from the job data, reads the last sync timestamp from the user database, checks the shared
 * application status, and then calls stop followed by start on the lazily created sync context.
 */
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Quartz;
using Shared.Extensions;
using Shared.AppStatus;

namespace GARDENOR.Shared.Sync;

/// <summary>
/// Quartz will not run two instances of this job definition at the same time.
/// </summary>
[DisallowConcurrentExecution]
public class GTSyncController : IJob
{
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

    private GTAppContext AppContext => GTContextProvider.AppContext;

    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public async Task Execute(IJobExecutionContext context)
    {
        int interval;
        try
        {
            // A missing "interval" key makes Get return null, so ToString throws, and non-numeric
            // text makes int.Parse throw; both cases fall back to 15 minutes.
            interval = int.Parse(context.JobDetail.JobDataMap.Get("interval").ToString()!);
        }
        catch
        {
            interval = 15;
        }
        var lastSyncTimestamp = UserDbContext.Db.GetLastSync()?.Value;
        if (!lastSyncTimestamp.IsEmpty())
        {
            // Elapsed minutes are truncated and must be strictly greater than the interval. With
            // an interval of 15, 15.9 minutes gives 15 and no restart, while 16.2 gives 16 and a
            // restart.
            if ((int) (DateTime.Now - DateTime.Parse(lastSyncTimestamp!)).TotalMinutes > interval)
            {
                // SyncMode must be set, and none of SyncDisabled, SyncRunning or
                // SyncServerNotReachable may be set.
                if (AppContext.AppStatus.Contains(GTAppStates.SyncMode) && !AppContext.AppStatus.Contains(GTAppStates.SyncDisabled) && !AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && !AppContext.AppStatus.Contains(GTAppStates.SyncServerNotReachable))
                {
                    GTContextProvider.LazyLoadContext.SyncContext.Value.StopSynchronization();
                    GTContextProvider.LazyLoadContext.SyncContext.Value.StartSynchronization();
                }
            }
        }
        await Task.Delay(1).ConfigureAwait(true);
    }
}
