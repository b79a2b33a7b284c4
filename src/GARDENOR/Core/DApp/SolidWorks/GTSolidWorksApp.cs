/*
 * Starts a SolidWorks project by running four configuration tasks and the process object through
 * the validate, before, do and after phases. The constructor queues the tasks once, and each phase
 * enumerates that queue in the same order. The process object runs before the tasks in validate
 * and before, and after them in do and after. Validation is run through the UI dispatcher, and its
 * errors end up on the app, the project and the project log. The before phase can first force a
 * project sync, wait for it to finish, snapshot the selectable lists and revalidate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using App_SolidWorks.DApp.SolidWorks.ConfigTasks.impl;
using App_SolidWorks.DApp.SolidWorks.Enums;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.SolidWorks.UI;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.Util;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.SolidWorks.ConfigTasks;
using GARDENOR.Shared.DApp.SolidWorks;
using GARDENOR.Shared.Logging;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Threading;
using Shared.Util;

namespace GARDENOR.Core.DApp.SolidWorks;

public class GTSolidWorksApp : GTAbstractDApp<GTSolidWorksApp, GTGenericSolidWorksAppDefinition, GTSolidWorksProcess, IGTSwxProject, IGTSwxSystemEnvs,
                                            GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext>
{
    /// <summary>
    /// Also held in the queue; this reference lets LoadDefaultConfig reach the same instance that
    /// runs in the phases.
    /// </summary>
    private readonly GTSolidWorksDefaultConfigTask _defaultConfigTask;
    /// <summary>
    /// Enumerated with foreach, which does not dequeue, so the same tasks run in every phase and on
    /// every start.
    /// </summary>
    private readonly Queue<GTGenericSolidWorksTask> _workingLogic;

    public GTProjectOptionsInfo AddInInfoModel { get; }


    public string LicServers { get; set; }

    public string WorkingDir { get; internal set; }

    public GTSolidWorksApp(GTGenericSolidWorksAppDefinition appDefinition) : base(appDefinition)
    {
        ViewModelHandler = new GTSolidWorksViewModelHandler();

        AddInInfoModel = new(new GTProjectOptionsCustomizationContext(), null, null, ViewModelHandler.AddOnNames);

        // With no definition the constructor returns early, and the task queue and default config
        // task stay unset.
        if (appDefinition == null)
        {
            return;
        }

        _workingLogic = new Queue<GTGenericSolidWorksTask>();
        _defaultConfigTask = new GTSolidWorksDefaultConfigTask();

        // Enqueue order is run order: cleanup, default config, registry appender, language.
        _workingLogic.Enqueue(new GTSolidWorksCleanUpTask());
        _workingLogic.Enqueue(_defaultConfigTask);
        _workingLogic.Enqueue(new GTSolidWorksRegAppenderTask());
        _workingLogic.Enqueue(new GTSolidWorksLangTask());
    }

    public override string GetExecutionDir()
    {
        return AppDefinition.GetExecutionDir();
    }

    public override string GetExecutionFile()
    {
        return AppDefinition.GetExecFile();
    }

    public List<GTSolidWorksLang> GetLangsToShow(GTYesNo filterLang)
    {
        // Language values are refreshed first, then either only the installed languages (filter
        // Yes) or all of them are returned.
        AppDefinition.Strategy.ApplyLangValues();

        if (filterLang == GTYesNo.Yes)
        {
            return AppDefinition.GetInstalledLang();
        }

        return AppDefinition.GetAllLang();
    }

    /// <summary>
    /// Extracts the embedded lmutil.exe into the temp folder and returns its path, or an empty
    /// string if the file is not there afterwards, so callers must check for empty.
    /// </summary>
    public static string GetLmUtilExe()
    {
        var destTmpFile = GTFileUtil.PathCombine(GTAppUtil.GetTempFolder(), "lmutil.exe");

        GTResourceExtractor.Extract(GARDENOR.Properties.Resources.lmutil, GTAppUtil.GetTempFolder(), "lmutil.exe", false);

        if (!File.Exists(destTmpFile))
        {
            return string.Empty;
        }

        return destTmpFile;
    }

    public bool LoadDefaultConfig(IGTBasicProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksLicenseContext> prj, GTSolidWorksApp app)
    {
        return _defaultConfigTask.LoadDefaultConfig(prj, app);
    }

    public override void OnAfterStart(IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj)
    {
        foreach (var item in _workingLogic)
        {
            item.OnAfterDo(prj, this);
        }

        Process.OnAfterDo(prj, this);
    }


    public override void OnBeforeStart(
        IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj)
    {
        // The sync path is taken only when sync is enabled or in alert state and the project asks
        // for sync before start (flag equal to 1); every other case goes straight to the before
        // steps.
        if (AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) ||
            AppContext.AppStatus.Contains(GTAppStates.Syncalert))
        {
            if (prj.Prj.SyncBeforeProjectStart == 1)
            {
                prj.SendProgressDetail("Starting project synchronization");
                // Adding the sync-only status passes a callback, and SyncBeforeStart runs from it
                // with the callback's boolean result.
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.ProjectSyncerOnly,
                                                    ret => SyncBeforeStart(prj, ret)));
            }
            else
            {
                DoBeforeStart(prj);
            }
        }
        else
        {
            DoBeforeStart(prj);
        }
    }

    public override void OnStart(IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj)
    {
        // Clears the before-sync snapshots so a start that skipped sync does not reuse lists from
        // an earlier one.
        prj.Model.SelectableConfigProsBeforeSync.Clear();
        prj.Model.SelectableChooseKeysBeforeSync.Clear();

        foreach (var item in _workingLogic)
        {
            item.OnDo(prj, this);
        }

        Process.OnDo(prj, this);
    }

    public override void OnValidate(
        IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj)
    {
        // All validation runs through the UI dispatcher; SyncBeforeStart waits on the dispatcher
        // because this call may return before validation has run.
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            ClearViewModels();

            prj.ProjectChooseKeys?.Clear();

            try
            {
                // An exception here or in any task skips the tasks after it, so some task state,
                // such as the cleanup key name, may stay unset.
                Process.OnValidate(prj, this);

                foreach (var item in _workingLogic)
                {
                    item.OnValidate(prj, this);
                }
            }
            catch (GTValidationException ex)
            {
                // A validation error is stored on both the app and the project and logged; any
                // other exception is only logged.
                ErrorObject = ex.ErrorObject;
                prj.ErrorObject = ex.ErrorObject;
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.SolidWorks, "ERROR: " + ex.ErrorObject.Error);
            }
            catch (System.Exception ex)
            {
                Logger.Debug(ex);
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.SolidWorks, "ERROR: " + ex.Message);
            }
        });
    }


    private void DoBeforeStart(
        IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj)
    {
        // Copies the language chosen in the view model into the project before any before step
        // reads it.
        prj.Prj.Lang = prj.Model.AppViewModel.Lang;

        Process.OnBeforeDo(prj, this);

        foreach (var item in _workingLogic)
        {
            item.OnBeforeDo(prj, this);
        }
    }

    private void SyncBeforeStart(
        IGTProject<IGTSwxProject, IGTSwxSystemEnvs, GTSolidWorksViewModelHandler, GTSolidWorksLicenseContext> prj, bool ret)
    {
        // Sync proceeds if the callback reports true or SolidWorks has been found; otherwise only
        // the before steps run.
        if (ret || AppContext.AppStatus.Contains(GTAppStates.SolidWorksFound))
        {
            Logger.Info("Start sync project before start");
            GTMessenger.Send<GTForceSynchronizationMessage>();

            // One counter serves both wait loops: 10000 steps of 10 ms allow about 100 s in total,
            // and time spent waiting for the sync to start is taken from the wait for it to
            // finish.
            var counter = 10000;
            // The first loop waits for the sync to start and stops early if sync is disabled.
            while (!AppContext.AppStatus.Contains(GTAppStates.SyncRunning) &&
                   AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) &&
                   counter > 0)
            {
                Thread.Sleep(10);
                counter--;
            }

            // The second loop waits for the running sync to end.
            while (AppContext.AppStatus.Contains(GTAppStates.SyncRunning) &&
                   counter > 0)
            {
                Thread.Sleep(10);
                counter--;
            }

            // The post-sync lists are copied into new snapshot collections before revalidation
            // runs.
            prj.Model.SelectableConfigProsBeforeSync = new(prj.Model.SelectableConfigProsAll);
            prj.Model.SelectableChooseKeysBeforeSync = new(prj.Model.SelectableChooseKeys);

            OnValidate(prj);

            // Revalidation is queued onto the UI thread; a second item posted after it signals
            // once it has run, before the before steps run.
            using (var validated = new ManualResetEventSlim(false))
            {
                GTDispatcherHelper.CheckBeginInvokeOnUI(() => validated.Set());
                validated.Wait();
            }

            DoBeforeStart(prj);

            Logger.Info("Finished sync project before start");
        }
        else
        {
            DoBeforeStart(prj);
        }
    }
}
