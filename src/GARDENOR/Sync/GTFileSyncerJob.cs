/*
 * Builds the Quartz job and trigger that sync files from the first configured sync server to the
 * resolved sync destination. Git servers get a GTGitJob and other types a GTFileSyncer. The
 * schedule follows SyncCronType, and Stop stops the job by its stored key.
 */
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Shared.Quartz;
using GARDENOR.Shared.Sync;
using Quartz;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Extensions;
using Database.Model.Templates.System;


namespace GARDENOR.Sync;

public class GTFileSyncerJob
{
    public IJobDetail Job { get; private set; }

    private JobKey JobKey { get; set; }

    public ITrigger Trigger { get; private set; }

    public GTFileSyncerJob(IReadOnlyCollection<GTSyncServerDto> syncServer, IGTStandardSystemEnvs env)
    {
        GTMessenger.Send(new GTStartMessengerMsg());

        // A missing SyncInterval means 60, used as minutes by CreateInterval.
        var interval = env.SyncInterval ?? 60;
        var onHour = 1;
        var onMinute = 59;
        switch (env.SyncCronType)
        {
            case GTSyncCronType.Interval:
                // Only the first server is used; First throws if the collection is empty.
                this.CreateInterval(syncServer.First().TxtPath, env.SyncDestination.ResolveSetting(), syncServer.First().SyncType, interval);

                break;
            case GTSyncCronType.Daily:
                // Daily sync runs at the fixed time 01:59.
                this.CreateDailyHourAndMinute(syncServer.First().TxtPath, env.SyncDestination.ResolveSetting(), syncServer.First().SyncType, onHour, onMinute);

                break;
            // Any other cron type falls back to the interval schedule.
            default:
                this.CreateInterval(syncServer.First().TxtPath, env.SyncDestination.ResolveSetting(), syncServer.First().SyncType, interval);
                break;
        }
    }

    public void Stop()
    {
        GTQuartzScheduler.GetInstance().StopJob(this.JobKey);
    }

    private void CreateDailyHourAndMinute(string source, string destination, GTSyncType type, int hour, int minute)
    {
        this.Trigger = this.CreateTriggerAndJob(source, destination, type).StartNow().WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(hour, minute)).Build();
    }

    private void CreateInterval(string source, string destination, GTSyncType type, int interval)
    {
        this.Trigger = this.CreateTriggerAndJob(source, destination, type).WithSimpleSchedule(s => { s.WithIntervalInMinutes(interval).RepeatForever(); }).Build();
    }

    private TriggerBuilder CreateTriggerAndJob(string source, string destination, GTSyncType type)
    {
        // Job and trigger both take their name from the source and destination pair, in the
        // "FileSyncer" group, so each pair gets one job identity.
        this.JobKey = new JobKey(GTJobNameGenerator.GetFileSyncerJobName(source, destination), "FileSyncer");

        // The source path is used only for naming; the job itself receives just the destination
        // and the sync type.
        JobDataMap jobDataMap = new ()
        {
            { "destination", destination },
            { "type", type }
        };

        this.Job = type == GTSyncType.Git ?
                       JobBuilder.Create<GTGitJob>().SetJobData(jobDataMap).WithIdentity(this.JobKey).Build() :
                       JobBuilder.Create<GTFileSyncer>().SetJobData(jobDataMap).WithIdentity(this.JobKey).Build();

        return TriggerBuilder
            .Create()
            .WithIdentity(new TriggerKey(GTJobNameGenerator.GetFileSyncerJobName(source, destination), "FileSyncer"));
    }
}
