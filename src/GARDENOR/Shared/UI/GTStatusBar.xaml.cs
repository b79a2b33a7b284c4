/*
 * Drives the status bar. It shows or hides named indicator elements to mirror the application
 * states, switches the licence badges, sets traffic lights from the sync result lists and runs the
 * progress bar. State changes, progress, sync-finished and subscription messages arrive through
 * the messenger, while the list events and the shared progress worker are wired in the constructor
 * and detached in Dispose. Handlers marshal their UI work onto the dispatcher because messages and
 * worker events may arrive off the UI thread. Element lookup relies on each state's string
 * attribute matching an element name in the XAML.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using GARDENOR.Context;
using Shared.DB.Enums;
using Shared.Threading;
using GARDENOR.Shared.ViewModel.StatusBar;
using GARDENOR.ValidationContext;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Messaging;


namespace GARDENOR.Shared.UI
{
    /// <summary>
    /// Interaction logic for GTStatusBar.xaml
    /// </summary>
    public partial class GTStatusBar : UserControl, IDisposable
    {
        /// <summary>
        /// The logger is named after the App type, so entries land under the application's logger
        /// rather than this control's.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        private readonly GTAbstractClientStatusBarViewModel         _model;
        private readonly GTAbstractClientStatusBarViewModel         _statusBarModelView;
        private readonly Lazy<GTGlobals>                            _globalsLazy;
        private readonly Lazy<GTStarterContext>                     _starterContextLazy;
        private readonly BackgroundWorker                           _worker;

        public GTStatusBar()
        {
            _globalsLazy        = GTContextProvider.LazyLoadContext.Globals;
            _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
            InitializeComponent();

            GTMessenger.Register<GTAppStatusChangedMessage>(this, OnChangedAppStatus);

            // Read right after InitializeComponent so a DataContext set in XAML is available;
            // anything that is not this view model type yields null.
            _model = DataContext as GTAbstractClientStatusBarViewModel;

            // Both fields hold the same reference; the traffic lights read _model, while the
            // subscription and Dispose use _statusBarModelView.
            _statusBarModelView = _model;

            // Subscribes only when a view model is present; Dispose unsubscribes under the same
            // condition.
            if (_statusBarModelView is GTAbstractClientStatusBarViewModel)
            {
                _statusBarModelView.SyncResultHolder.ErrorList.CollectionChanged +=
                    SetTrafficLights;
                _statusBarModelView.SyncResultHolder.WarningList.CollectionChanged +=
                    SetTrafficLights;
                _statusBarModelView.SyncResultHolder.SuccessList.CollectionChanged +=
                    SetTrafficLights;
            }

            // States already active before construction would otherwise stay hidden, because later
            // messages report only changes.
            foreach (var status in AppContext.AppStatus.GetAppStati())
                ShowElement(status);

            UpdateError.Visibility = AppContext.AppStatus.Contains(GTAppStates.UpdateFailed)
                                         ? Visibility.Visible
                                         : Visibility.Collapsed;


            // The worker belongs to the GTProgressBarHandler singleton, so every status bar
            // instance adds its handlers to the same worker; Dispose removes them again.
            _worker = GTProgressBarHandler.GetInstance().GetWorker();
            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

            GTMessenger.Register<GTProgressMessage>(this, SetProgress);
            GTMessenger.Register<GTSyncFinishedMessage>(this, SyncFinished);
            GTMessenger.Register<GTSubscriptionStatusChangedMessage>(this,
                                                                     SubscriptionStatusMightChanged);
        }

        private GTAppContext AppContext => GTContextProvider.AppContext;
        private GTGlobals Globals => _globalsLazy.Value;

        private GTStarterContext StarterContext => _starterContextLazy.Value;
        
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // supress if using GC
        }

        // override to dispose inheriting classes data
        protected virtual void Dispose(bool disposing)
        {
            // Called with false, nothing is released; only the explicit Dispose path detaches
            // events.
            if (!disposing) return;

            _worker.DoWork -= Worker_DoWork;
            _worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;

            if (_statusBarModelView != null)
            {
                _statusBarModelView.SyncResultHolder.ErrorList.CollectionChanged -=
                    SetTrafficLights;
                _statusBarModelView.SyncResultHolder.WarningList.CollectionChanged -=
                    SetTrafficLights;
                _statusBarModelView.SyncResultHolder.SuccessList.CollectionChanged -=
                    SetTrafficLights;
            }

            _worker.Dispose();
        }

        #endregion

        /// <summary>
        /// Chooses between the two licence badges: Perpetual when the starter context lacks
        /// AdvancedExt and the Education state is absent, otherwise Subscription. Having either one
        /// is enough for Subscription.
        /// </summary>
        private void CheckSubscription()
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (!StarterContext.GardeNorStati.Contains(GTGardenorStatus.AdvancedExt)
                    && !AppContext.AppStatus.Contains(GTAppStates
                                                          .Education)) //Base License
                {
                    Perpetual.Visibility       = Visibility.Visible;
                    Subscription.Visibility    = Visibility.Collapsed;
                    
                }
                else
                {
                    Subscription.Visibility = Visibility.Visible;
                    Perpetual.Visibility    = Visibility.Collapsed;
                }
            });
        }

        private void HideElement(GTAppStates state)
        {
            ContentControl element = SearchForElement(state);
            if (element != null) element.Visibility = Visibility.Collapsed;
        }

        private void OnChangedAppStatus(object recipient, GTAppStatusChangedMessage msg)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                    {
                                                        SetStati(msg);
                                                    });
        }


        /// <summary>
        /// Maps a state to an element name through its string attribute and looks it up in the
        /// StatusBar name scope; a missing StatusBar, a missing name or a named element that is not
        /// a ContentControl gives null, since any exception, including a failed cast, is caught.
        /// </summary>
        private ContentControl SearchForElement(GTAppStates state)
        {
            try
            {
                string stringAttribute = state.GetStringAttribute();
                return (ContentControl) StatusBar?.FindName(stringAttribute);
            }
            catch
            {
                return null;
            }
        }

        private void SetProgress(object recipient, GTProgressMessage obj)
        {
            // A progress of -1 switches the bar to indeterminate mode without touching its value;
            // any other number makes it determinate with that value, so 40 puts the bar at 40 on
            // its own range.
            if (obj.Progress == -1)
            {
                // Invoke blocks the sender until the dispatcher has run the update, and Send
                // priority puts it ahead of queued work.
                PgBar.Dispatcher?.Invoke(new Action(() =>
                                                                                                   {
                                                                                                       PgBar.IsIndeterminate =
                                                                                                           true;
                                                                                                       PgBar.Visibility =
                                                                                                           Visibility
                                                                                                              .Visible;
                                                                                                   }),
                                                            DispatcherPriority.Send);
                return;
            }

            PgBar.Dispatcher?.Invoke(new Action(() =>
                                                                                               {
                                                                                                   PgBar.IsIndeterminate =
                                                                                                       false;
                                                                                                   PgBar.Visibility =
                                                                                                       Visibility
                                                                                                          .Visible;
                                                                                                   PgBar.Value =
                                                                                                       obj.Progress;
                                                                                               }),
                                                        DispatcherPriority.Send);
        }

        /// <summary>
        /// Updates one indicator for the single state named in the message, plus the update-failed
        /// flag, which is refreshed first, even when the message carries no status.
        /// </summary>
        private void SetStati(GTAppStatusChangedMessage msg)
        {
            UpdateError.Visibility = AppContext.AppStatus.Contains(GTAppStates.UpdateFailed)
                                         ? Visibility.Visible
                                         : Visibility.Collapsed;
            try
            {
                GTAppStatus status = msg.AppStatus;
                // With no status, nothing else changes; otherwise the property name is parsed back
                // into the state, so "3" becomes the state whose value is 3, and a non-numeric
                // name throws and is logged by the catch.
                if (status == null)
                    return;

                //Enum is saved as Int in the Trigger
                GTAppStates state =
                    (GTAppStates) int.Parse(msg.PropertyChangedEventArgs.PropertyName);

                // While the server-update alert is active, the plain sync alert stays hidden
                // whether it was just set or cleared, so the server-update indicator takes
                // precedence.
                if (state             == GTAppStates.Syncalert &&
                    status.Contains(GTAppStates.SyncAlertServerUpdate))
                {
                    HideElement(state);
                    return;
                }

                // When the server-update alert is cleared but the plain sync alert is still set,
                // the two swap: the server-update element is hidden and the plain alert shown.
                // Both special cases return before the licence refresh below.
                if (state == GTAppStates.SyncAlertServerUpdate &&
                    !status.Contains(state) && status.Contains(GTAppStates.Syncalert))
                {
                    HideElement(state);
                    ShowElement(GTAppStates.Syncalert);
                    return;
                }

                // In every other case the element simply follows whether the state is now present.
                if (status.Contains(state))
                    ShowElement(state);
                else
                    HideElement(state);
                
                SubscriptionStatusMightChanged();
            }
            catch (Exception caught)
            {
                Logger.Error(caught);
            }
        }

        /// <summary>
        /// Runs on any change to any of the three result lists, including the success list, though
        /// only the error and warning counts decide the result.
        /// </summary>
        private void SetTrafficLights(object sender,
                                      NotifyCollectionChangedEventArgs e)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Traced outcomes: no errors and no warnings show SyncOk and InfoMessage; 2 errors
                // and 1 warning show SyncError, ErrorBlock and SyncWarn; 0 errors and 3 warnings
                // show SyncWarn and WarnBlock. WarnBlock therefore appears only when there are no
                // errors.
                if (_model.SyncResultHolder.ErrorList.Count   == 0 && _model.SyncResultHolder.WarningList.Count == 0)
                {
                    SyncOk.Visibility = Visibility.Visible;
                    InfoMessage.Visibility = Visibility.Visible;
                }
                else
                {
                    InfoMessage.Visibility = Visibility.Collapsed;
                    SyncOk.Visibility      = Visibility.Collapsed;
                }

                // All four error and warning elements are collapsed first, so a list that has
                // emptied loses its indicator.
                SyncError.Visibility = Visibility.Collapsed;
                ErrorBlock.Visibility = Visibility.Collapsed;
                SyncWarn.Visibility = Visibility.Collapsed;
                WarnBlock.Visibility = Visibility.Collapsed;
                if (_model.SyncResultHolder.ErrorList.Count != 0)
                {
                    SyncError.Visibility = Visibility.Visible;
                    ErrorBlock.Visibility = Visibility.Visible;
                }

                if (_model.SyncResultHolder.WarningList.Count != 0)
                {
                    SyncWarn.Visibility = Visibility.Visible;
                }

                if (_model.SyncResultHolder.ErrorList.Count == 0 && _model.SyncResultHolder.WarningList.Count != 0)
                {
                    WarnBlock.Visibility = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// A missing element is ignored, but the licence badges are rechecked on every call,
        /// including once per state during construction.
        /// </summary>
        private void ShowElement(GTAppStates state)
        {
            ContentControl element = SearchForElement(state);
            if (element != null)
            {
                element.Visibility = Visibility.Visible;
            }

            CheckSubscription();
        }

        /// <summary>
        /// Reevaluates both the full-version indicator and the licence badges.
        /// </summary>
        private void SubscriptionStatusMightChanged(object recipient, GTSubscriptionStatusChangedMessage obj)
        {
            SubscriptionStatusMightChanged();
            CheckSubscription();
        }
        
        
        /// <summary>
        /// Acts only when AdvancedExt is in the starter context and the FullVersion state is set;
        /// then HasAdvExtLic picks FullVersion when true or FullVersionFailed when false. In any
        /// other combination, both elements keep their current visibility.
        /// </summary>
        private void SubscriptionStatusMightChanged()
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (!Globals.HasAdvExtLic //No License
                    && StarterContext.GardeNorStati
                                     .Contains(GTGardenorStatus.AdvancedExt) //Full License Normally
                    && AppContext.AppStatus.Contains(GTAppStates
                                                          .FullVersion)) //Full License is Full Version State in VM
                {
                    FullVersion.Visibility       = Visibility.Collapsed;
                    FullVersionFailed.Visibility = Visibility.Visible;
                }
                else if (Globals.HasAdvExtLic //License is Valid
                         && StarterContext.GardeNorStati
                                          .Contains(GTGardenorStatus
                                                        .AdvancedExt) //Full License Normally
                         && AppContext.AppStatus.Contains(GTAppStates
                                                              .FullVersion)) //Full Version State already set
                {
                    FullVersionFailed.Visibility = Visibility.Collapsed;
                    FullVersion.Visibility       = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// Reuses the completion handler to reset the bar; that handler reads neither argument, so
        /// the null arguments are never dereferenced.
        /// </summary>
        private void SyncFinished(object recipient, GTSyncFinishedMessage obj)
        {
            Worker_RunWorkerCompleted(null, null);
        }

        /// <summary>
        /// DoWork runs on a thread-pool thread, so the bar is switched to indeterminate through a
        /// blocking dispatcher call.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            PgBar.Dispatcher?.Invoke(new Action(() =>
                                                                                               {
                                                                                                   PgBar.IsIndeterminate =
                                                                                                       true;
                                                                                                   PgBar.Visibility =
                                                                                                       Visibility
                                                                                                          .Visible;
                                                                                               }),
                                                        DispatcherPriority.Send);
        }

        /// <summary>
        /// Resets the bar to determinate at zero and hides it; Hidden keeps its layout space, so
        /// the bar's slot does not collapse.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender,
                                               RunWorkerCompletedEventArgs e)
        {
            try
            {
                PgBar.Dispatcher?.Invoke(new Action(() =>
                                                                                                   {
                                                                                                       PgBar.IsIndeterminate =
                                                                                                           false;
                                                                                                       PgBar.Visibility =
                                                                                                           Visibility
                                                                                                              .Hidden;
                                                                                                       PgBar.Value =
                                                                                                           0;
                                                                                                   }),
                                                            DispatcherPriority.Send);
            }
            catch (Exception exc)
            {

                // Failures of the dispatcher call are only logged, at debug level.
                Logger.Debug(exc);
            }
        }
    }
}
