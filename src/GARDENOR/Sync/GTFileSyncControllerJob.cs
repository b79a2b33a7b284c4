/*
 * Builds, but does not itself schedule, the Quartz job and trigger for GTSyncController. The
 * constructor sends a start message, reads SyncInterval (60 when unset) from the system
 * environment and creates both. Job and trigger share the fixed name and group "SyncController",
 * and Stop uses the stored JobKey to stop the job through the shared scheduler.
 */
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Database.Model.Templates.System;

using GARDENOR.Shared.Quartz;
using GARDENOR.Shared.Sync;
using Quartz;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;


namespace GARDENOR.Sync;

public class GTFileSyncControllerJob
{
    public IJobDetail Job { get; private set; }

    private JobKey JobKey { get; set; }

    public ITrigger Trigger { get; private set; }

    private GTValidationContext ValidationContext => this._validationContextLazy.Value;
    private readonly System.Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

    public GTFileSyncControllerJob()
    {
        GTMessenger.Send(new GTStartMessengerMsg());
        var env = this.ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>();
        this.CreateInterval(env.SyncInterval ?? 60);
    }

    public void Stop()
    {
        GTQuartzScheduler.GetInstance().StopJob(this.JobKey);
    }

    private void CreateInterval(int interval)
    {
        // The trigger repeats every 30 seconds forever; the interval value reaches the job only
        // through its data map.
        this.Trigger = this.CreateTriggerAndJob(interval).WithSimpleSchedule(s => { s.WithIntervalInSeconds(30).RepeatForever(); }).Build();
    }

    private TriggerBuilder CreateTriggerAndJob(int interval)
    {
        JobDataMap jobDataMap = new ()
        {
            { "interval", interval }
        };

        this.JobKey = new JobKey("SyncController", "SyncController");
        this.Job = JobBuilder.Create<GTSyncController>().SetJobData(jobDataMap).WithIdentity(this.JobKey).Build();

        return TriggerBuilder
            .Create()
            .WithIdentity(new TriggerKey("SyncController", "SyncController"));
    }
}
