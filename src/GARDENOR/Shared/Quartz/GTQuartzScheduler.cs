/*
 * Wraps a single Quartz scheduler for the app. The singleton's constructor starts the scheduler on
 * the thread pool and subscribes to shutdown and forced-sync messages. Every public or internal
 * member waits for that start task before it touches _scheduler. TriggerJobAsync does not wait,
 * but it is reached only from StartJobAsync after the wait.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Sync;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.Quartz;

public class GTQuartzScheduler
{
    private static readonly GTQuartzScheduler Instance = new GTQuartzScheduler();
    private IScheduler _scheduler;
    private readonly Task _startTask;

    public GTLicenseCloudRouteProvider LicenseController { get; set; }
    public GTFileSyncControllerJob SyncController { get; set; }

    /// <summary>
    /// The scheduler start is not awaited here; members wait for it to complete before using
    /// _scheduler. It runs on the thread pool, so a caller blocking the UI thread on a member
    /// cannot stall it.
    /// </summary>
    private GTQuartzScheduler()
    {
        _startTask = Task.Run(StartSchedulerAsync);

        GTMessenger.Register<GTPreShutdownMessage>(this, StopAllJobs);
        GTMessenger.Register<GTForceSynchronizationMessage>(this, ForceStartJobs);
    }

    public async Task ForceStartJobsAsync()
    {
        await _startTask.ConfigureAwait(false);
        var groups = await _scheduler.GetJobGroupNames().ConfigureAwait(false);
        // GroupContains matches by substring, so a job whose group name contains another group's
        // name is matched once per such group and is triggered again for each match.
        var matches = groups.Select(GroupMatcher<JobKey>.GroupContains);
        foreach (var matcher in matches)
        {
            var jobKeys = await _scheduler.GetJobKeys(matcher).ConfigureAwait(false);
            foreach (var jobKey in jobKeys)
            {
                // TriggerJob only queues an immediate run; it returns without waiting for the job
                // to finish.
                await _scheduler.TriggerJob(jobKey).ConfigureAwait(false);
            }
        }


        await Task.Delay(1).ConfigureAwait(false);
    }

    public static GTQuartzScheduler GetInstance()
    {
        return Instance;
    }

    public async Task StartJobAsync(IJobDetail job, ITrigger trigger, bool triggerJob = false)
    {
        try
        {
            await _startTask.ConfigureAwait(false);
            // The catch below swallows any exception, including the one Quartz throws when a job
            // with the same key is already scheduled, so in that case the call ends without
            // scheduling anything.
            await _scheduler.ScheduleJob(job, trigger).ConfigureAwait(true);
            if (triggerJob)
            {
                await TriggerJobAsync(job.Key.Name, job.Key.Group).ConfigureAwait(true);
            }
        }
        catch
        {
            // ignored
        }
    }

    public void StopJob(JobKey jobKey)
    {
        // The continuation task is not kept, so callers cannot tell when or whether the delete
        // happened.
        _startTask.ContinueWith(_ => _scheduler.DeleteJob(jobKey), TaskScheduler.Default);
    }

    internal async Task PauseJobAsync(string jobName, string jobGroup)
    {
        await _startTask.ConfigureAwait(true);
        await _scheduler.PauseJob(new JobKey(jobName, jobGroup)).ConfigureAwait(true);
    }

    internal async Task TriggerJobGroupAsync(string jobGroup, Action callback = null)
    {
        await _startTask.ConfigureAwait(true);
        var jobsToTrigger = await _scheduler.GetJobKeys(GroupMatcher<JobKey>.GroupContains(jobGroup)).ConfigureAwait(true);
        foreach (var jobKey in jobsToTrigger)
        {
            await _scheduler.TriggerJob(jobKey).ConfigureAwait(true);
        }

        // Runs after every job in the group has been queued, not after the jobs have finished.
        callback?.Invoke();
    }

    private async Task TriggerJobAsync(string jobName, string jobGroup, Action callback = null)
    {
        await _scheduler.TriggerJob(new JobKey(jobName, jobGroup)).ConfigureAwait(true);
        callback?.Invoke();
    }

    private void ForceStartJobs(object recipient, GTForceSynchronizationMessage obj)
    {
        // The task is not awaited, so the handler returns before any job is triggered.
        ForceStartJobsAsync().ConfigureAwait(false);
    }

    private async Task StartSchedulerAsync()
    {
        try
        {
            var properties = new NameValueCollection();
            properties.Add("quartz.serializer.type", "binary");
            var factory = new StdSchedulerFactory(properties);
            _scheduler = await factory.GetScheduler().ConfigureAwait(true);
            await _scheduler.Start().ConfigureAwait(true);
        }
        catch (SchedulerException se)
        {
            await Console.Error.WriteLineAsync(se.ToString()).ConfigureAwait(true);
        }
    }

    private void StopAllJobs(object recipient, GTPreShutdownMessage obj)
    {
        // Registered as a pre-shutdown action instead of being run at once. Shutdown(false) does
        // not wait for running jobs, its task is not awaited, and any exception is dropped.
        obj.AddAction(() =>
        {
            try
            {
                _scheduler.Shutdown(false);
            }
            catch
            {
            }
        });
    }
}
