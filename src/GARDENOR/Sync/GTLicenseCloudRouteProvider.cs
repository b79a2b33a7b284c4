/*
 * Builds a GTCloudRouteJob with empty job data and a trigger that fires daily at 11:01, both named
 * "CloudRoute" in group "CloudRoute". The constructor creates them, and Stop stops the job by its
 * key through the shared scheduler.
 */
using GARDENOR.Shared.Quartz;
using Quartz;


namespace GARDENOR.Sync;

public class GTLicenseCloudRouteProvider
{
    public IJobDetail Job { get; private set; }
    public JobKey JobKey { get; private set; }
    public ITrigger Trigger  { get; private set; }

    public GTLicenseCloudRouteProvider()
    {
        this.CreateTimedTask();
    }

    public void Stop()
    {
        GTQuartzScheduler.GetInstance().StopJob(this.JobKey);
    }

    private void CreateTimedTask()
    {
        this.Trigger = this.CreateTriggerAndJob().StartNow().WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(11, 1)).Build();
    }

    private TriggerBuilder CreateTriggerAndJob()
    {
        var jobDataMap = new JobDataMap();

        this.JobKey = new JobKey("CloudRoute", "CloudRoute");
        this.Job = JobBuilder.Create<GTCloudRouteJob>().SetJobData(jobDataMap).WithIdentity(this.JobKey).Build();

        return TriggerBuilder
            .Create()
            .WithIdentity(new TriggerKey("CloudRoute", "CloudRoute"));
    }
}
