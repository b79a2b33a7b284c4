/*
 * Builds the full project list by running every discovered project builder, registers the results,
 * and can then auto-start a project named on the command line. DoValidateProjects starts
 * BuildProjects on a pool thread, either directly or from a progress dialog's callback.
 * BuildProjects runs the builders in parallel and hands their output to the project registry with
 * a completion callback. That callback closes the dialog, logs, and calls CheckAutoStartPrj, whose
 * start message reaches StartFromExternal through the constructor's registration. The static
 * LicContext ties the checkout in BuildProjects to the check-in in ReleaseSubscriptionLicense,
 * which runs after BuildProjects returns or throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Context;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Messages;
using GARDENOR.Shared;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Messages;
using GARDENOR.ValidationContext;
using GARDENOR.ViewModel;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Interfaces;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using Shared.Util;

namespace GARDENOR.Core.DApp
{
    public class GTProjectBuilder
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());
        /// <summary>
        /// One static context is shared by every instance, so the checkout in BuildProjects and the
        /// check-in in ReleaseSubscriptionLicense use the same object.
        /// </summary>
        private static readonly IGTLicenseContext LicContext = new GTStarterAppLicenseContext();
        private readonly GTGroupingViewModel _groupingViewModel;
        private readonly List<IGTGenericProjectBuilder> _prjBuilder;
        /// <summary>
        /// Stays null in Admin and Worker sessions; BuildProjects fills it on demand in other
        /// sessions and clears it again for Worker.
        /// </summary>
        private List<IGTDAppLicManager> _licManagers;

        /// <summary>
        /// Set before the first auto-start message is sent, so later rebuilds in the same instance
        /// never auto-start again.
        /// </summary>
        private bool _wasAutoStarted;

        private readonly Lazy<GTGlobals> _globalsLazy = GTContextProvider.LazyLoadContext.Globals;
        private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
        private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
        private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;

        private GTAppContext AppContext => GTContextProvider.AppContext;

        private GTGlobals Globals => _globalsLazy.Value;

        private GTStarterContext StarterContext => _starterContextLazy.Value;

        protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

        protected GTUserDatabaseContext USerDbContext => _userDbContextLazy.Value;


        /// <summary>
        /// The handler is registered first, so any GTStartProjectMessage sent afterwards, including
        /// CheckAutoStartPrj's own, reaches StartFromExternal.
        /// </summary>
        public GTProjectBuilder()
        {
            GTMessenger.Register<GTStartProjectMessage>(this, StartFromExternal);
            _prjBuilder = GTClassUtil.GetInstancesForProjectBuilder<IGTGenericProjectBuilder>();
            Ioc.Default.GetService<GTProjectRegistry>();
            _groupingViewModel = Ioc.Default.GetService<GTGroupingViewModel>();

            if (AppContext.AppStatus.Contains(GTAppStates.Admin) ||
                AppContext.AppStatus.Contains(GTAppStates.Worker))
                return;

            _licManagers = GTClassUtil.GetInstancesForType<IGTDAppLicManager>(typeof(IGTDAppLicManager));
        }

        public void DoValidateProjects(bool force)
        {
            // Worker and initial-sync sessions build without the progress dialog, so nothing waits for
            // a dialog callback that no one will see. The build runs on a pool thread, as the dialog
            // callback's does: the builders' [Dispatched] calls and the registry's StoreProject need
            // the UI thread free, and CheckAutoStartPrj sleeps on the thread that runs it.
            if (AppContext.AppStatus.Contains(GTAppStates.Worker) ||
                AppContext.AppStatus.Contains(GTAppStates.InitSync))
            {
                Task.Run(() =>
                {
                    try
                    {
                        BuildProjects(force);
                    }
                    catch (Exception e)
                    {
                        Logger.Debug(e);
                    }
                    ReleaseSubscriptionLicense();
                });
                return;
            }

            // Interactive sessions pass the build as the dialog's callback, so nothing is built
            // until the dialog invokes it.
            GTMessenger.Send(new GTOpenProgressDialogMessage(
                GTShowMessageConst.Project,
                GTLangUtil.GetTranslation("Loading_projects"),
                () =>
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            BuildProjects(force);
                        }
                        catch (Exception e)
                        {
                            Logger.Debug(e);
                        }
                        ReleaseSubscriptionLicense();
                    });
                }
            ));
        }

        /// <summary>
        /// The grouping view, Gardenor statuses and license cache are reset first, so a repeated
        /// build does not carry over state from the previous one.
        /// </summary>
        private void BuildProjects(bool force)
        {
            Logger.Info("Start building projects");

            _groupingViewModel.Reset();
            StarterContext.ResetGardenorStati();
            StarterContext.LicenseManager.ClearLicCache();

            ConnectStoolsLwTask();
            
            // This branch creates the managers when the constructor skipped them; the else branch
            // applies only to Worker, so an Admin session leaves the field unchanged.
            if (!AppContext.AppStatus.Contains(GTAppStates.Admin) &&
            !AppContext.AppStatus.Contains(GTAppStates.Worker) &&
            _licManagers == null)
            {
                _licManagers = GTClassUtil.GetInstancesForType<IGTDAppLicManager>(typeof(IGTDAppLicManager));
            }
            else if (AppContext.AppStatus.Contains(GTAppStates.Worker))
            {
                _licManagers = null;
            }

            // The short-circuit calls CheckOutLicense only when none of the three states is set.
            // For example, an Education session gets true without any checkout.
            Globals.HasAdvExtLic =
                AppContext.AppStatus.Contains(GTAppStates.Admin) ||
                AppContext.AppStatus.Contains(GTAppStates.Worker) ||
                AppContext.AppStatus.Contains(GTAppStates.Education) ||
                StarterContext.LicenseManager.CheckOutLicense(LicContext);

            // The checkout outcome is logged and broadcast only when the AdvancedExt status is set
            // and the session is neither Admin nor Worker.
            if (StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt) &&
               !AppContext.AppStatus.Contains(GTAppStates.Admin) &&
               !AppContext.AppStatus.Contains(GTAppStates.Worker))
            {
                Logger.Info("gardenor_adv_ext is needed");
                Logger.Info(Globals.HasAdvExtLic ? "Success: Checkout gardenor_adv_ext" : "Failed: Checkout gardenor_adv_ext");

                GTMessenger.Send(new GTSubscriptionStatusChangedMessage());
            }

            // A concurrent queue is used because builders add to it in parallel. A builder that
            // throws is logged and contributes nothing, and project order depends on thread
            // timing.
            var projects = new ConcurrentQueue<IGTGenericProject>();
            // Auto project ids are reset before any builder runs, so ids from a previous build are
            // not reused.
            GTAutoProjectIds.GetInstance().Reset();

            Parallel.ForEach(_prjBuilder, prjBuilder =>
            {
                try
                {
                    projects.AddRange(prjBuilder.Create(force));
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            });


            // If no registry can be resolved, nothing is registered and none of the completion
            // steps below run, so the dialog is not closed.
            Ioc.Default.GetService<GTProjectRegistry>()?.AddAllProjects(projects.ToList(), () =>
            {
                Logger.Debug("Send Close Project Dialog");
                GTMessenger.Send(new GTProjectValidationFinished());
                GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Project));
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.Validation));

                GTProjectLogger.GetInstance().LogAllProjects();
                Logger.Info(new string('#', 150));
                // Count is the number of projects the builders returned, which can differ from
                // what the registry ends up keeping.
                Logger.Info("Finished building projects. Found {0}", projects.Count);

                if (AppContext.AppStatus.Contains(GTAppStates.AdminReadOnly))
                {
                    GTMessenger.Send(new GTShowReadOnly());
                }

                // The auto-start check runs last, on whichever thread the registry invokes this
                // callback from, after the dialog is closed and the validation status is removed.
                CheckAutoStartPrj();
            });

        }

        private void CheckAutoStartPrj()
        {
            // IsProjectGivenInCmdArgs returns true when neither "p" nor "gardenor:p" is present, so
            // this returns early when no project was named. It also returns after the first
            // auto-start or when auto-start is disabled.
            if (_wasAutoStarted ||
                AppContext.CmdArgs.ContainsKey("gardenor:noProjectAutostart") ||
                IsProjectGivenInCmdArgs())
            {
                return;
            }

            // The 2000 ms pause blocks the calling thread before the start message is sent.
            Thread.Sleep(2000);
            _wasAutoStarted = true;
            try
            {
                // "gardenor:p" names the project; without it, "p" does.
                GTMessenger.Send(new GTStartProjectMessage(AppContext.CmdArgs.GetCmdArg("gardenor:p").IsEmpty() ? AppContext.CmdArgs.GetCmdArg("p") : AppContext.CmdArgs.GetCmdArg("gardenor:p")));
            }
            catch
            {
            }

            // Only Worker sessions continue past this point: they wait 60 s after the auto-start
            // and then request shutdown.
            if (!AppContext.AppStatus.Contains(GTAppStates.Worker))
                return;

            Thread.Sleep(60 * 1000);
            GTMessenger.Send(new GTShutdownMessage());
        }

        private void ConnectStoolsLwTask()
        {
            // Admin sessions skip both connections.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
                return;

            new GTConnectStoolsLw().ConnectStoolsLw();
            new GTConnectStoolsLw().ConnectUserLw();
        }

        private bool IsProjectGivenInCmdArgs() => !AppContext.CmdArgs.ContainsKey("p") && !AppContext.CmdArgs.ContainsKey("gardenor:p");

        /// <summary>
        /// Check-in is skipped when the license manager reports that the process still holds the
        /// license, or when no license was recorded. Any exception is logged and dropped, because
        /// this runs last on the build thread.
        /// </summary>
        private void ReleaseSubscriptionLicense()
        {
            try
            {
                if (StarterContext.LicenseManager.CheckProcessHoldsLicense(LicContext))
                    return;
                if (!Globals.HasAdvExtLic)
                    return;

                Logger.Info("Check in gardenor_adv_ext");
                StarterContext.LicenseManager.CheckInLicense(LicContext, StarterContext.LicenseManager.LicServer);
            }
            catch (Exception e)
            {
                Logger.Debug(e);
            }
        }

        /// <summary>
        /// Matches the project name case-insensitively, so "part_a" finds "PART_A". First throws
        /// when nothing matches, and the outer catch then turns an unknown name into a silent
        /// no-op.
        /// </summary>
        private void StartFromExternal(object recipient, GTStartProjectMessage obj)
        {
            try
            {
                var _registry = Ioc.Default.GetService<GTProjectRegistry>();

                Logger.Info("Searching prj {0}", obj.ProjectName);
                // A fresh starter context is used for each request. For a Creo project it is
                // checked out first and then passed to Start.
                var starterCtx = new GTStarterAppLicenseContext();

                IGTGenericProject? prj = _registry?.First(x =>
                {
                    Logger.Info("Curr prj {0} - Search for {1}", x.PrjName, obj.ProjectName);
                    return string.Equals(x.PrjName, obj.ProjectName, StringComparison.OrdinalIgnoreCase);
                });

                if (prj is GTCreoProject)
                {
                    StarterContext.LicenseManager.CheckOutLicense(starterCtx);
                }

                // Command-line arguments on the message replace the project's own only when they
                // are given.
                if (prj != null && obj.CmdArgs != null)
                {
                    prj.PrjCmdArgs = obj.CmdArgs;
                }

                prj?.Start(starterCtx);
            }
            catch
            {
                // ignored
            }
        }
    }
}
