/*
 * Runs a modeling project through validate, before-start, start and after-start phases by calling
 * Process and a fixed queue of tasks. Validation and before-start call Process first and then the
 * tasks. Start and after-start call the tasks first and then Process. Validation exceptions are
 * recorded on the app and the project instead of being thrown. When syncing is enabled or alerted
 * and the project asks for sync before start, before-start is deferred to a status-message
 * callback. That callback waits for the sync, validates again and then runs before-start.
 */
using App_CED.DApp.CoCreate.ConfigTasks.impl;
using GARDENOR.Shared.DApp.CoCreate.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.Logging;
using Shared;
using Shared.AppStatus;
using Shared.DB.Model;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Core.DApp.CoCreate
{
    public class GTModelingApp : GTAbstractDApp<GTModelingApp, GTAbstractModelingAppDefinition, GTModelingProcess, GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext>
    {
        /// <summary>
        /// The queue is only iterated, never dequeued, so every phase sees both tasks on every run.
        /// </summary>
        private readonly Queue<GTGenericModelingTask> _workingLogic;

        public string WorkingDir { get; internal set; }
        public GTModelingApp(GTAbstractModelingAppDefinition appDefinition) : base(appDefinition)
        {
            ViewModelHandler = new GTModelingViewModelHandler();
            _workingLogic = new Queue<GTGenericModelingTask>();
            // The file handler and the plotdef tasks are queued here. Tasks run in queue order in every phase.
            _workingLogic.Enqueue(new GTModelingFileHandlerTask());
            _workingLogic.Enqueue(new GTModelingPlotdefHandlerTask());
        }
        public override string GetExecutionDir()
        {
            return AppDefinition.GetExecutionDir();
        }

        public override string GetExecutionFile()
        {
            return AppDefinition.GetExecFile();
        }

        public List<string> GetLangsToShow(GTYesNo filterLang, string corpDir, string siteDir)
        {
            // Language values are applied from the corp and site dirs before either list is read.
            // Only Yes filters to installed languages, while No and Inherit return all languages.
            AppDefinition.Strategy.ApplyLangValues(corpDir, siteDir);
            if (filterLang != GTYesNo.Yes)
            {
                return AppDefinition.GetAllLang();
            }
            return AppDefinition.GetInstalledLang();
        }
        public override void OnAfterStart(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj)
        {
            foreach (var mt in _workingLogic)
            {
                mt.OnAfterDo(prj, this);
            }
            Process.OnAfterDo(prj, this);
        }

        public override void OnBeforeStart(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj)
        {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) || AppContext.AppStatus.Contains(GTAppStates.Syncalert))
            {
                if (prj.Prj.SyncBeforeProjectStart == GTYesNo.Yes)
                {
                    prj.SendProgressDetail("Starting project synchronization");
                    // The method returns right after sending, and before-start continues later in
                    // the callback with its result.
                    GTMessenger.Send(new GTAddAppStatus(GTAppStates.ProjectSyncerOnly, ret =>
                    {
                        SyncBeforeStart(prj, ret);
                    }));
                    return;
                }
            }
            DoBeforeStart(prj);
        }

        public override void OnStart(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj)
        {
            foreach (var mt in _workingLogic)
            {
                mt.OnDo(prj, this);
            }
            Process.OnDo(prj, this);
        }

        public override void OnValidate(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj)
        {
            try
            {
                Process.OnValidate(prj, this);
                foreach (var mt in _workingLogic)
                {
                    mt.OnValidate(prj, this);
                }
            }
            catch (GTValidationException e)
            {
                // The first GTValidationException ends the loop. Example: if Process throws, no
                // task's OnValidate runs, so the plotdef paths stay unset. Other exception types
                // propagate.
                ErrorObject = e.ErrorObject;
                prj.ErrorObject = e.ErrorObject;
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.Id, GTProjectType.Modeling, "ERROR: " + e.ErrorObject.Error);
            }
        }

        private void DoBeforeStart(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj)
        {
            // The language chosen in the view model is copied to the project before Process and
            // the tasks run.
            prj.Prj.Lang = prj.Model.AppViewModel.Lang;
            Process.OnBeforeDo(prj, this);
            foreach (var mt in _workingLogic)
            {
                mt.OnBeforeDo(prj, this);
            }
        }

        private void SyncBeforeStart(IGTProject<GTTblCedProjectDTO, Database.Model.Templates.System.IGTCedSystemEnvs, GTModelingViewModelHandler, GTCedLicenseContext> prj, bool ret)
        {

            // Sync is forced when the status request succeeded or modeling was found. Otherwise
            // before-start runs without syncing.
            if (ret || AppContext.AppStatus.Contains(GTAppStates.ModelingFound))
            {
                GTMessenger.Send<GTForceSynchronizationMessage>();
                // One budget covers both waits. At 10 ms per sleep, 10000 steps allow about 100 s
                // of sleeping in total. The first loop waits for sync to start while it is still
                // enabled, and the second waits for it to finish.
                var cntr = 10000;
                while (!AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && AppContext.AppStatus.Contains(GTAppStates.SyncEnabled) && cntr > 0)
                {
                    System.Threading.Thread.Sleep(10);
                    cntr--;
                }
                while (AppContext.AppStatus.Contains(GTAppStates.SyncRunning) && cntr > 0)
                {
                    System.Threading.Thread.Sleep(10);
                    cntr--;
                }
                // Validation runs again after the sync, so its results can reflect the synced
                // state before the tasks' before-start step.
                OnValidate(prj);
                System.Threading.Thread.Sleep(3000);
                DoBeforeStart(prj);
            }
            else
            {
                DoBeforeStart(prj);
            }
        }
    }
}
