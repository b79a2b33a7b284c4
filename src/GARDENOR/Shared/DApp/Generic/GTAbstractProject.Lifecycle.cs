/*
 * Runs a project's lifecycle: it starts the project, tracks its error, warning and sync state,
 * toggles it as a favorite and tears it down. Start stores the license context and starts a
 * background thread. That thread either runs DoStart directly when the app has no GUI, or sends
 * DoStart inside an open-progress-dialog message. DoStart calls the app's before, start and after
 * hooks in order. Then it always closes the dialog and minimizes the window. Message handlers
 * update the current grouping id and the sync-running flag, and Dispose disposes App and
 * unregisters both message subscriptions.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo;
using GARDENOR.Shared.Config;
using GARDENOR.Shared.DApp.Generic.UI;
using GARDENOR.Shared.Messages;
using GARDENOR.ViewModel;
using Shared.AppStatus;
using Shared.Const;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.i18n;
using Shared.License;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.ViewModel;
using System.Windows;
namespace GARDENOR.Shared.DApp.Generic
{
    public abstract partial class GTAbstractProject<A, P, S, M, Lc> : GTBindableBase, IGTProject<P, S, M, Lc>, IGTBasicProject<P, S, Lc>, IGTGenericProject, IDisposable
       where A : class, IGTApp<P, S, M, Lc>
       where P : class, IGTProjectConfiguration
       where S : class, Database.Model.Templates.System.IGTHasStandardSystemEnvs
       where M : class, IGTViewModelHandler
       where Lc : GTAbstractLicenseContext
    {
        public bool UseGroups { get; set; } = false;

        public void Dispose()
        {
            // Finalization is suppressed only after Dispose(true) has finished its cleanup.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public GTProjectGroup GetGroup()
        {
            return App.GetAutoGroup();
        }

        public void SendProgressDetail(string msg)
        {
            GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, msg));
        }

        public void SetError(GTErrorObject error)
        {
            ErrorObject = error;
        }

        public void Start(GTAbstractLicenseContext starterContext)
        {
            // The context is stored before the thread is spawned, so it is already set when the
            // start work runs.
            StarterLicenseContext = starterContext;
            Logger.Info("");
            Logger.Info(new string('-', 68));
            Logger.Info("");
            Logger.Info("Starting Project {0}", GetName());
            // A plain thread lets Start return at once; exceptions from the start hooks are caught
            // and logged inside DoStart.
            new Thread(DoAsyncStart).Start();
        }

        public bool ContainsToCurrentGroup()
        {
            // True only when this project has a position stored for the grouping id last received
            // through GroupingSelectionChanged.
            return GroupPosHolder.ContainsKey(_currentGroupingId);
        }

        /// <summary>
        /// Revalidates project if it can be valid
        /// </summary>
        public virtual void ReValidateProject(bool fullValidation)
        {
            // The base version ignores fullValidation and always hands validation to the app.
            App.OnValidate(this);
        }

        public virtual void ReValidateSelectables()
        {
            Model.ReValidateSelectables();
        }

        /// <summary>
        /// Extracts selectables of the project model for generating select ui
        /// </summary>
        public List<List<object>> GetSelectionPages()
        {
            return Model.GetSelectionPages();
        }

        public virtual void SaveCustomPrj(string name, long id)
        {
        }


        /// <summary>
        /// Gets customization data of a project
        /// </summary>
        public List<GARDENOR.Shared.Config.GTTblProjectCustom> GetCustomizations()
        {
            // The customizations are fetched anew on each call, and the cached Customizations
            // property is overwritten with the result.
            Customizations = UserContext.UserCustomization
                .GetCustomizations(Prj.ProjectId,
                   ProjectType);
            return Customizations;
        }

        /// <summary>
        /// Triggers as favorite action
        /// </summary>
        public void ExecuteSaveFav()
        {
            // The flag is flipped first, so its new value picks the branch: false becomes true and
            // saves the favorite, true becomes false and removes it.
            IsFav = !IsFav;
            if (IsFav)
            {
                UserContext.UserCustomization.SaveAsFav(Id, ProjectType);
                // When no grouping view model is registered, the null check skips it, but the
                // stored favorite state has already changed.
                var gvm = Ioc.Default.GetService<GTGroupingViewModel>();
                gvm?.AddFavoriteAssoc(Id, ProjectType);
            }
            else
            {
                UserContext.UserCustomization.RemoveFav(Id, ProjectType);
                var gvm = Ioc.Default.GetService<GTGroupingViewModel>();
                gvm?.RemoveFavoriteAssoc(Id, ProjectType);
            }
        }

        protected override void ChangeSetting(string propertyName)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The app is disposed before the message subscriptions are dropped.
                App.Dispose();
                ReleaseUnmanagedResources();
            }
        }

        protected void ReleaseUnmanagedResources()
        {
            GTMessenger.Unregister<GTAppStatusChangedMessage>(this);
            GTMessenger.Unregister<GTGroupingSelectionChanged>(this);
        }

        public virtual void CreateViewModel(A app)
        {
            // The customization UI object is created through the dispatcher helper so it is built
            // on the UI thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => { CustomizationUi = new GTGenericCustomizationUi(); });
        }

        public bool HasWarning()
        {
            // A null ErrorObject yields false.
            return ErrorObject?.Severity == GTErrorObject.GTSeverity.Warning;
        }

        private void CheckHasErrors()
        {
            // Example: Warning gives HasErrors false and HasWarnings true; No or a null
            // ErrorObject makes both false; any other severity gives HasErrors true.
            HasErrors = ErrorObject != null && ErrorObject.Severity != GTErrorObject.GTSeverity.No &&
                        ErrorObject.Severity != GTErrorObject.GTSeverity.Warning;
            HasWarnings = ErrorObject != null && ErrorObject.Severity != GTErrorObject.GTSeverity.No &&
                          ErrorObject.Severity == GTErrorObject.GTSeverity.Warning;
        }

        private void DoAsyncStart()
        {
            // Without a GUI, the start runs on this background thread with no progress dialog.
            if (AppContext.AppStatus.Contains(GTAppStates.NoGui))
            {
                DoStart();
                return;
            }

            GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.Project, Name,
                GTLangUtil.GetTranslation("Starting_project"), DoStart));
        }

        private void DoStart()
        {
            try
            {
                // If an earlier hook throws, the later hooks are skipped and only the log entry
                // remains.
                App.OnBeforeStart(this);
                App.OnStart(this);
                App.OnAfterStart(this);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                // Running in finally closes the progress dialog and minimizes the window even when
                // a hook failed.
                GTMessenger.Send(new GTCloseProgressDialogMessage(GTShowMessageConst.Project));
                GTMessenger.Send(new GTWindowStateMessage(WindowState.Minimized));
                if (App.Borrow)
                {
                    // A restart is requested only when the app reports Borrow.
                    GTMessenger.Send(new GTDoRestartMessage(false, true));
                }
            }
        }

        private void GroupingSelectionChanged(object recipient, GTGroupingSelectionChanged obj)
        {
            _currentGroupingId = obj.CurrentGroupingId;
            // Raising GroupPos lets bindings re-read this project's position for the newly
            // selected grouping.
            OnPropertyChanged("GroupPos");
        }

        private void OnPropertyIsChangeing(object recipient, GTAppStatusChangedMessage sender)
        {
            if (App.GetAppDefinition() != null)
            {
                // The app definition supplies which status flag marks its sync as running.
                IsSyncRunning = AppContext.AppStatus.Contains(App.GetAppDefinition().GetSyncRunningFlag());
            }
            else
            {
                IsSyncRunning = false;
            }

            if (!IsSyncRunning)
            {
                // The install-sync status is a fallback, and it is checked only when SysEnv
                // implements IGTHasCredentials and the app's own sync flag is not set.
                if (SysEnv is Entities.Model.Templates.System.IGTHasCredentials)
                    IsSyncRunning = AppContext.AppStatus.Contains(GTAppStates.InstallSyncRunning);
            }
        }
    }
}
