/*
 * Polls for known external programs and mirrors whether each one is running into the app status. A
 * Quartz trigger fires GTProcessWatcherJob every ten seconds. Each run creates a fresh instance of
 * every watcher type that GTClassUtil returns and calls Watch on it. Watch sends an add-status
 * message when any process with its name is found and a remove-status message otherwise. Watchers
 * keep no state between runs, so the status follows only the latest poll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Quartz;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.ProcessWatcher;

internal abstract class GTGenericProcessWatcher
{
    /// <summary>
    /// The status set while the process runs and cleared when it does not; it is also cleared when
    /// the lookup fails.
    /// </summary>
    private readonly GTAppStates _appState;
    private readonly string _processName;

    protected GTGenericProcessWatcher(string processName, GTAppStates appState)
    {
        _appState = appState;
        _processName = processName;
    }

    public void Watch()
    {
        try
        {
            // ReSharper disable once RedundantNameQualifier
            var process = System.Diagnostics.Process.GetProcessesByName(_processName);
            if (process.Any())
            {
                GTMessenger.Send(new GTAddAppStatus(_appState));
            }
            else
            {
                GTMessenger.Send(new GTRemoveAppStatus(_appState));
            }

            // Each returned Process holds a handle, so all of them are disposed once the any-match
            // check is done.
            foreach (var p in process)
            {
                p.Dispose();
            }
        }
        catch
        {
            GTMessenger.Send(new GTRemoveAppStatus(_appState));
        }
    }
}

internal class GTProcessWatcherJob : IJob
{
    public Task Execute(IJobExecutionContext context)
    {
        var classes = GTClassUtil.GetClassesOfType(typeof(GTGenericProcessWatcher)).ToList();
        InitSyncher(classes);
        // Watch runs synchronously in InitSyncher, so all polling is finished before this short
        // delay task is returned to Quartz.
        return Task.Delay(1);
    }

    private static void InitSyncher(IEnumerable<Type> watcherTypeList)
    {
        // Activator.CreateInstance needs a parameterless constructor, which each watcher below
        // provides. The Select is lazy, so each watcher is created just before its Watch call.
        var classList = watcherTypeList.Select(watcherType => (GTGenericProcessWatcher)Activator.CreateInstance(watcherType));

        foreach (var periodicActionPerformer in classList)
        {
            periodicActionPerformer.Watch();
        }
    }
}

internal class GTProcessWatcherJobBuilder
{
    private const string Key = nameof(GTProcessWatcherJobBuilder);

    public GTProcessWatcherJobBuilder()
    {
        // The job and the trigger both use the hash string of the class name as their name and the
        // class name as their group, so every builder created in a process yields the same job
        // key.
        JobKey = new JobKey(Key.GetHashCode().ToString(), Key);
        Job = JobBuilder.Create<GTProcessWatcherJob>()
                        .WithIdentity(JobKey)
                        .Build();
        Trigger = TriggerBuilder.Create()
                                .WithIdentity(Key.GetHashCode().ToString(), Key)
                                .StartNow()
                                .WithSimpleSchedule(s =>
                                 {
                                     // Starts at once and fires every 10 seconds without end, so a
                                     // program that starts or closes shows up in the status within
                                     // about ten seconds.
                                     s.WithIntervalInSeconds(10)
                                      .RepeatForever();
                                 })
                                .Build();
    }

    public IJobDetail Job { get; }
    public JobKey JobKey { get; }
    public ITrigger Trigger { get; }
}

/// <summary>
/// Each subclass only supplies a process name and the app state it controls. A new watcher needs
/// just another subclass with a parameterless constructor, provided GTClassUtil.GetClassesOfType
/// returns it.
/// </summary>
internal class GTCreoProcessWatcher : GTGenericProcessWatcher
{
    public GTCreoProcessWatcher()
        : base("xtop", GTAppStates.XtopFound)
    {
    }
}

internal class GTAutoCadProcessWatcher : GTGenericProcessWatcher
{
    public GTAutoCadProcessWatcher()
        : base("acad", GTAppStates.AutoCadFound)
    {
    }
}

internal class GTDraftingProcessWatcher : GTGenericProcessWatcher
{
    public GTDraftingProcessWatcher()
        : base("me10f", GTAppStates.DraftingFound)
    {
    }
}

internal class GTCreoViewProcessWatcher : GTGenericProcessWatcher
{
    public GTCreoViewProcessWatcher()
        : base("pview", GTAppStates.CreoViewFound)
    {
    }
}

internal class GTGeomagicDesignXProcessWatcher : GTGenericProcessWatcher
{
    public GTGeomagicDesignXProcessWatcher()
        : base("RapidformMain", GTAppStates.GeomoagicFound)
    {
    }
}

internal class GTIllustrateProcessWatcher : GTGenericProcessWatcher
{
    public GTIllustrateProcessWatcher()
        : base("illustrate", GTAppStates.IllustrateFound)
    {
    }
}

internal class GTKeyshotProcessWatcher : GTGenericProcessWatcher
{
    public GTKeyshotProcessWatcher()
        : base("keyshot", GTAppStates.KeyshotFound)
    {
    }
}

internal class GTKeyVrProcessWatcher : GTGenericProcessWatcher
{
    public GTKeyVrProcessWatcher()
        : base("keyVR", GTAppStates.KeyVrFound)
    {
    }
}

internal class GTMathcadProcessWatcher : GTGenericProcessWatcher
{
    public GTMathcadProcessWatcher()
        : base("MathcadPrime", GTAppStates.MathcadFound)
    {
    }
}

internal class GTSchematicsProcessWatcher : GTGenericProcessWatcher
{
    public GTSchematicsProcessWatcher()
        : base("creoschematics", GTAppStates.SchematicsFound)
    {
    }
}

internal class GTModelingProcessWatcher : GTGenericProcessWatcher
{
    public GTModelingProcessWatcher()
        : base("SolidDesigner", GTAppStates.ModelingFound)
    {
    }
}

internal class GTInventorProcessWatcher : GTGenericProcessWatcher
{
    public GTInventorProcessWatcher()
        : base("Inventor", GTAppStates.InventorFound)
    {
    }
}

internal class GTSolidWorksProcessWatcher : GTGenericProcessWatcher
{
    public GTSolidWorksProcessWatcher()
        : base("SLDWORKS", GTAppStates.SolidWorksFound)
    {
    }
}
