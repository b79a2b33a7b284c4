/*
 * Base view model for a main window: it maps menu commands and function keys to abstract handlers
 * and turns messenger messages into MahApps dialogs, namely message boxes, login prompts and one
 * shared progress dialog. Each progress request has a GTShowMessageConst id, and all open ids
 * share one ProgressDialogController. Every open id has a queue of pending updates, and a waiting
 * list holds ids whose title is not yet shown. Updates for the owning id, or for an equal or
 * higher id, go straight to the controller; other updates are queued and replayed when an open
 * finishes or a close passes the dialog to the highest waiting id. Two static semaphores order the
 * work: one runs opens one at a time, the other keeps creating, updating and closing the
 * controller from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using PostSharp.Patterns.Xaml;
using PostSharp.Serialization;
using Shared.AppStatus;
using Shared.Const;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Util;
using GARDENOR.Shared.Messages;
using Task = System.Threading.Tasks.Task;


namespace Shared.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public abstract class GTAbstractMainViewModel : GTMenuViewModelBase
    {
        protected const string DefaultSupportPageDe = "https://www.vendor-support.example/de/kontakt/support.html";
        protected const string DefaultSupportPageEn = "https://www.vendor-support.example/en/contact/support.html";
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(GTAbstractMainViewModel).ToString());
        /// <summary>
        /// Static, so opens run one at a time across every instance of this class in the process,
        /// not per window.
        /// </summary>
        static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Held while ShowProgressCoordinatorAsync creates or updates the controller and while
        /// DoCloseProgress closes it. OpenProgress takes it and releases it at once, only to wait
        /// until a pending close has finished.
        /// </summary>
        static readonly SemaphoreSlim Semaphore2 = new SemaphoreSlim(1);

        private readonly IDialogCoordinator _dialogCoordinator;
        /// <summary>
        /// Pending progress updates per open dialog id. A key exists from OpenProgress until
        /// CloseProgress or a finished close removes it, and CalcProgress drops updates for ids
        /// with no key. This dictionary is also the lock object for itself, _waitingDialog and the
        /// owner field.
        /// </summary>
        private readonly Dictionary<GTShowMessageConst, Queue<GTShowProgressDialogMessage>> _msgWaiting;
        /// <summary>
        /// Opened dialogs whose title has not been applied to the shared controller yet.
        /// CloseProgress hands the dialog to the highest id in this list.
        /// </summary>
        private readonly List<GTOpenProgressDialogMessage> _waitingDialog;
        /// <summary>
        /// Id whose updates are written directly to the controller. None means no owner, so the
        /// next update takes ownership.
        /// </summary>
        private GTShowMessageConst _currentOpenDialog;
        /// <summary>
        /// The single controller shared by all dialog ids. It is null before the first open and
        /// again after a close completes, which makes the next open create a new one.
        /// </summary>
        private ProgressDialogController? _pdc;

        public GTDelegateCommand? OpenAbout { get; set; }
        public GTDelegateCommand? OpenAdminMessages { get; set; }
        public GTDelegateCommand? OpenAdminStarter { get; set; }
        public GTDelegateCommand? OpenHelpCommand { get; set; }
        public GTDelegateCommand? OpenOpenLogFile { get; set; }
        public GTDelegateCommand? OpenSyncLogFile { get; set; }
        public GTDelegateCommand? PauseResumeSync { get; set; }
        public GTDelegateCommand? QuitCommand { get; set; }
        public GTDelegateCommand? RefreshProjects { get; set; }
        public GTDelegateCommand? SaveCommand { get; set; }
        public GTDelegateCommand? StartSync { get; set; }
        public string? WindowTitle { get; protected set; }

        /// <summary>
        /// Maps a localization file name to its language code, as filled by FillLang.
        /// </summary>
        public Dictionary<string, string> Lang { get; } = new Dictionary<string, string>();

        public Visibility MenuItemVisibility { get; set; } = Visibility.Visible;

        /// <summary>
        /// Commands are bound to the abstract handlers, and messenger handlers are registered for
        /// this instance. OpenHelpCommand is not created here, so ExecuteShortcut needs a subclass
        /// to set it before F1 is pressed.
        /// </summary>
        protected GTAbstractMainViewModel(IDialogCoordinator dialogCoordinator)
        {
            _dialogCoordinator = dialogCoordinator;
            _msgWaiting = new Dictionary<GTShowMessageConst, Queue<GTShowProgressDialogMessage>>();
            _waitingDialog = new List<GTOpenProgressDialogMessage>();
            OpenAbout = new GTDelegateCommand(OpenAboutCmd);
            OpenAdminMessages = new GTDelegateCommand(OpenAdminMessagesCmd);
            OpenAdminStarter = new GTDelegateCommand(OpenTheOther);
            OpenOpenLogFile = new GTDelegateCommand(OpenLogFileCmd);
            OpenSyncLogFile = new GTDelegateCommand(OpenSyncLogFileCmd);
            PauseResumeSync = new GTDelegateCommand(PauseResumeSyncCmd);
            QuitCommand = new GTDelegateCommand(QuitCommandCmd);
            RefreshProjects = new GTDelegateCommand(RefreshCmd);
            SaveCommand = new GTDelegateCommand(SaveCmd);
            StartSync = new GTDelegateCommand(StartSyncCmd);
            GTMessenger.Register<GTAskUserMessage>(this, AskUser);
            GTMessenger.Register<GTShowLoginMessage>(this, ShowLogin);
            GTMessenger.Register<GTOpenProgressDialogMessage>(this, OpenProgress);
            GTMessenger.Register<GTShowProgressDialogMessage>(this, ShowProgress);
            GTMessenger.Register<GTCloseProgressDialogMessage>(this, CloseProgress);
            GTMessenger.Register<GTLangChangedMessage>(this, LangChanged);
        }

        /// <summary>
        /// Starts the user home folder through the shell, so the system's default handler opens it.
        /// Unlike OpenLogFile, a failure is not caught here.
        /// </summary>
        protected static void OpenHome()
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = GTAppUtil.GetUserHome(),
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }

        protected static void OpenLogFile()
        {
            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), GTAbstractGlobals.LogfileName),
                    UseShellExecute = true
                };
                Process.Start(startInfo);
            }
            catch
            {
                // Any failure to start the log file ends up as a fixed English message box, which
                // AskUser shows through the messenger.
                GTMessenger.Send(new GTAskUserMessage("Log not found", "Logfile not found", MessageDialogStyle.Affirmative, null,
                    GTAskUserMessage.OkCancelDialogSettings));
            }
        }

        /// <summary>
        /// Keys without a case are ignored. F2 calls the overridable OpenLogFileCmd, not the static
        /// OpenLogFile.
        /// </summary>
        public void ExecuteShortcut(Key key)
        {
            switch (key)
            {
                case Key.F1:
                    OpenHelpCommand!.Execute(null);
                    break;
                case Key.F2:
                    OpenLogFileCmd();
                    break;
                case Key.F3:
                    OpenSyncLogFileCmd();
                    break;
                case Key.F4:
                    OpenAdminMessagesCmd();
                    break;
                case Key.F5:
                    RefreshCmd();
                    break;
                case Key.F6:
                    StartSyncCmd();
                    break;
                case Key.F7:
                    PauseResumeSyncCmd();
                    break;
                case Key.F8:
                    OpenTheOther();
                    break;
                case Key.F12:
                    OpenAboutCmd();
                    break;
            }
        }

        protected abstract void LangChanged(object? recipient, GTLangChangedMessage obj);
        protected abstract void OpenAboutCmd();
        protected abstract void OpenAdminMessagesCmd();
        protected abstract void OpenLogFileCmd();
        protected abstract void OpenSyncLogFileCmd();
        protected abstract void OpenTheOther();
        protected abstract void PauseResumeSyncCmd();
        protected abstract void RefreshCmd();
        protected abstract void SaveCmd();
        protected abstract void StartSyncCmd();

        public object? GetItem(object? uri)
        {
            // Finds the first menu entry whose NavigationDestination equals uri. The result is
            // null when uri is null, the menu is null or nothing matches.
            return uri != null ? Menu?.FirstOrDefault(m => m.NavigationDestination.Equals(uri)) : null;
        }

        public object? GetOptionsItem(object? uri)
        {
            return null;
        }

        /// <summary>
        /// Also called with a null recipient by the replay loops in CloseProgress and
        /// ShowProgressCoordinatorAsync, which pass their queued updates back through this method.
        /// </summary>
        public void ShowProgress(object? recipient, GTShowProgressDialogMessage? obj)
        {
            if (obj == null)
            {
                return;
            }

            // In worker mode no dialog is shown, and the sender's callback runs at once so it does
            // not wait.
            if (AppContext.CmdArgs.ContainsKey("gardenor:worker"))
            {
                obj.DoCallback();
                return;
            }

            DoShowProgress(obj);
        }

        /// <summary>
        /// The broadcast lets each LangChanged override refresh its texts after the switch.
        /// </summary>
        internal static void ChangeLang(string name)
        {
            GTLangUtil.SwitchLanguage(name);
            GTMessenger.Send(new GTLangChangedMessage());
        }

        internal static void ChangeTheme(string name)
        {
            // Any name other than this one selects the dark theme.
            if (name == "LightThemeEntry")
            {
                GTAbstractGlobals.ThemeManager.LightTheme();

            }
            else
            {
                GTAbstractGlobals.ThemeManager.DarkTheme();
            }

            GTMessenger.Send(new GTThemeChangedMessage());
        }

        internal static void EnterConstructionMode()
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.UnderConstruction));
        }

        /// <summary>
        /// Asks the user to confirm. On yes, the UnderConstruction status is removed and the result
        /// is true. On any other answer, the given menu item is checked again so the toggle keeps
        /// showing construction mode, and the result is false.
        /// </summary>
        internal async Task<bool> LeaveConstructionModeAsync(System.Windows.Controls.MenuItem? underConstruction = null)
        {
            var result = await _dialogCoordinator.ShowMessageAsync(this, GTLangUtil.GetTranslation("Leave_SyncPause"),
                    GTLangUtil.GetTranslation("Leave_SyncPause_Text"), MessageDialogStyle.AffirmativeAndNegative,
                    GTAskUserMessage.YesNoDialogSettings)
            .ConfigureAwait(true);
            if (result == MessageDialogResult.Affirmative)
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.UnderConstruction));
            else
            {
                if (underConstruction != null)
                    underConstruction.IsChecked = true;
                return false;
            }
            return true;
        }

        private void AskUser(object? recipient, GTAskUserMessage obj)
        {
            // The task is not awaited, so this handler returns before the dialog closes. The
            // sender gets the answer only through Callback.
            AskUserAsync(obj).ConfigureAwait(true);
        }

        private async Task AskUserAsync(GTAskUserMessage obj)
        {
            // Hosted web browsers draw above WPF content, so they are hidden while the dialog is
            // open and shown again afterwards.
            if (obj.WebBrowser != null)
            {
                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                 {
                     foreach (var webBrowser in obj.WebBrowser)
                     {
                         webBrowser.Visibility = Visibility.Hidden;
                     }
                 });
            }

            var result = await _dialogCoordinator.ShowMessageAsync(this, obj.Title, obj.Message, obj.ButtonStyle, obj.DialogSettings)
                .ConfigureAwait(true);

            if (obj.WebBrowser != null)
            {
                GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    foreach (var webBrowser in obj.WebBrowser)
                    {
                        webBrowser.Visibility = Visibility.Visible;
                    }
                });
            }

            // The callback gets the dialog result only after the browsers are visible again.
            obj.Callback?.Invoke(result);
        }


        /// <summary>
        /// Callers hold the _msgWaiting lock. For example, if id 4 owns the dialog, an update for
        /// id 4 or higher is applied and makes its id the owner, while an update for id 2 is queued
        /// under 2. It is dropped if 2 has no queue, that is, if it was never opened or is already
        /// closed.
        /// </summary>
        private void CalcProgress(GTShowProgressDialogMessage obj)
        {
            if (_currentOpenDialog == GTShowMessageConst.None || _currentOpenDialog == obj.Id || obj.Id >= _currentOpenDialog ||
                obj.Id == GTShowMessageConst.RestartLocal)
            {
                _currentOpenDialog = obj.Id;
                if (_pdc != null)
                {
                    SetProgressMessage(obj.Detail);
                    // -1 means message only. Any other value, such as 0.5, also sets the progress
                    // bar.
                    if (Math.Abs(obj.Progress - (-1d)) > 0d)
                    {
                        SetProgressValue(obj.Progress);
                    }
                }
                else if (_msgWaiting.TryGetValue(obj.Id, out var value))
                {
                    // The controller is not created yet, so ShowProgressCoordinatorAsync replays
                    // this update once the dialog exists.
                    value.Enqueue(obj);
                }
            }
            else if (_msgWaiting.TryGetValue(obj.Id, out var value))
            {
                value.Enqueue(obj);
            }
        }


        /// <summary>
        /// There are three outcomes. If the owner closes and no other id is open, the controller is
        /// closed. Otherwise, if dialogs are waiting, the highest waiting id takes over, its title
        /// is shown and its queued updates are replayed. If neither holds, only the owner is
        /// cleared and the controller stays open for the ids still open.
        /// </summary>
        private void CloseProgress(object? recipient, GTCloseProgressDialogMessage obj)
        {
            lock (_msgWaiting)
            {
                _msgWaiting.Remove(obj.Id);
                _waitingDialog.RemoveAll(x => x.Id == obj.Id);
            }

            // An empty _msgWaiting means no other id is open, because the closed id's queue was
            // just removed.
            if (_currentOpenDialog == obj.Id && _msgWaiting.Count == 0)
            {
                DoCloseProgress();

                _currentOpenDialog = GTShowMessageConst.None;
            }
            else if (_waitingDialog.Count > 0)
            {
                GTShowMessageConst id;
                GTOpenProgressDialogMessage firstOrDefault;
                lock (_msgWaiting)
                {
                    // Max picks the highest id. For example, with ids 2 and 4 waiting, 4 takes
                    // over.
                    id = _waitingDialog.Max(x => x.Id);
                    firstOrDefault = _waitingDialog.First(x => x.Id == id);
                }

                _pdc?.SetTitle(firstOrDefault.Title);

                lock (_msgWaiting)
                {
                    if (!_msgWaiting.TryGetValue(id, out var msgWaitingList))
                    {
                        // If the chosen id has no queue, it stays in the waiting list and
                        // ownership does not change.
                        return;
                    }

                    var msgList = msgWaitingList;
                    _currentOpenDialog = id;
                    while (msgList.Count > 0)
                    {
                        // The replayed updates reach CalcProgress on pool threads, which block on
                        // this lock, so the whole queue is drained before any of them runs. By
                        // then the new id already owns the dialog, so they are applied directly.
                        ShowProgress(null, msgList.Dequeue());

                    }

                    _waitingDialog.Remove(firstOrDefault);
                }
            }
            else
            {
                _currentOpenDialog = GTShowMessageConst.None;
            }
        }

        /// <summary>
        /// The close itself runs on the thread pool. The calling thread only waits for Semaphore2.
        /// </summary>
        private void DoCloseProgress()
        {
            try
            {
                // The wait result is ignored. After 8 seconds the code goes on without the
                // semaphore, and Release is still called when the close task ends.
                Semaphore2.Wait(8000);
                Logger.Debug("Dialog closing event received.");
                Task.Run(
                    () =>
                    {
                        var retCloseCountDown = 500;
                        // Waits up to 500 × 10 ms (about 5 s) for the controller to exist and the
                        // waiting list to empty, so a close that arrives while an open is still in
                        // progress does not find a null controller.
                        while ((_pdc == null || _waitingDialog.Count > 0) && (retCloseCountDown-- > 0))
                        {
                            Thread.Sleep(10);
                        }

                        try
                        {
                            Logger.Debug("Start closing dialog");
                            var action = _pdc?.CloseAsync();

                            // Polls the close for up to 500 × 5 ms (about 2.5 s).
                            var retEnd = 500;
                            while (action != null && (!action.IsCompleted) && (!action.IsCanceled) &&
                                   (retEnd-- > 0))
                                Thread.Sleep(5);

                            // After the close, all queues and the owner are reset, so the next
                            // open starts from an empty state and creates a new controller.
                            lock (_msgWaiting)
                            {
                                _msgWaiting.Clear();
                                _currentOpenDialog = GTShowMessageConst.None;
                                _waitingDialog.Clear();
                            }
                            Logger.Debug("Dialog closed");
                            _pdc = null;
                        }
                        catch
                        {
                            // ignored
                        }
                        finally
                        {
                            Semaphore2.Release();
                        }
                    });
            }
            catch (Exception exception)
            {
                Logger.Debug(exception);
            }
        }

        /// <summary>
        /// The update is applied later on a pool thread, and the sender's callback runs right away,
        /// before the update reaches the dialog.
        /// </summary>
        private void DoShowProgress(GTShowProgressDialogMessage obj)
        {
            ShowProgressAsync(obj).ConfigureAwait(false);
            obj.DoCallback();
        }

        /// <summary>
        /// Expects file names such as "Strings.de.xaml", where the second dot-separated part ("de")
        /// is the code, and skips "default". A name with no dot throws when indexed, and Add throws
        /// if the same name is added twice.
        /// </summary>
        private void FillLang()
        {
            var files = Directory.GetFiles(GTAppUtil.GetLocalizationDir(), "*.xaml");
            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                var langCode = name.Split('.')[1];
                if (langCode != "default")
                    Lang.Add(name, langCode);
            }
        }

        /// <summary>
        /// The work runs on the thread pool. The finally block means the sender's callback runs in
        /// every case: after a duplicate id, after the controller was created, after a timeout and
        /// after an exception.
        /// </summary>
        private void OpenProgress(object? recipient, GTOpenProgressDialogMessage obj)
        {
            // As in ShowProgress: in worker mode no dialog is opened; the sender is released at once.
            if (AppContext.CmdArgs.ContainsKey("gardenor:worker"))
            {
                obj.DoCallback();
                return;
            }

            Task.Run(
                () =>
                {
                    try
                    {
                        // Opens run one at a time, and Release runs in finally.
                        Semaphore.Wait();
                        // A close still in progress finishes before this open touches the
                        // shared state.
                        Semaphore2.Wait();
                        Semaphore2.Release();
                        lock (_msgWaiting)
                        {
                            if (_msgWaiting.ContainsKey(obj.Id))
                            {
                                // A second open of an id that is already open is ignored. The
                                // return still passes through finally.
                                return;
                            }

                            _msgWaiting[obj.Id] = new Queue<GTShowProgressDialogMessage>();
                            _waitingDialog.Add(obj);
                        }

                        if (_pdc == null)
                        {
                            // The first open creates the controller and blocks for up to 500 × 100
                            // ms (50 s) while still holding Semaphore, so later opens queue behind
                            // it until the dialog exists.
                            var waitCount = 0;
                            var task = ShowProgressCoordinatorAsync(obj);
                            while (!task.IsCompleted && !task.IsCanceled && waitCount < 500)
                            {
                                Thread.Sleep(100);
                                waitCount++;
                            }
                        }
                        else if (_currentOpenDialog < obj.Id)
                        { 
                            // With a controller already open, a higher id takes ownership at once.
                            // Its title is applied only when CloseProgress later picks it from the
                            // waiting list.
                            _currentOpenDialog = obj.Id;
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Debug(exception);
                    }
                    finally
                    {
                        Semaphore.Release();
                        obj.DoCallback();
                    }

                });
        }

        private static void QuitCommandCmd()
        {
            // Shutdown is broadcast for whichever recipient handles GTShutdownMessage.
            GTMessenger.Send(new GTShutdownMessage());
        }

        private void SetProgressMessage(string? message)
        {
            // Marshalled to the UI thread. IsOpen is checked when the action runs, because by then
            // the controller may be closing or set to null.
            GTDispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    if (_pdc?.IsOpen ?? false)
                    {
                        _pdc.SetMessage(message);
                    }
                });
        }

        private void SetProgressValue(double progress)
        {
            // Same UI-thread marshalling and IsOpen check as SetProgressMessage.
            GTDispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    if (_pdc?.IsOpen ?? false)
                    {
                        _pdc.SetProgress(progress);
                    }
                });
        }

        private void ShowLogin(object? recipient, GTShowLoginMessage obj)
        {
            // Like AskUser, this is not awaited, and the sender gets the login result only through
            // Callback.
            ShowLoginAsync(obj).ConfigureAwait(true);
        }

        private async Task ShowLoginAsync(GTShowLoginMessage obj)
        {
            var result = await _dialogCoordinator.ShowLoginAsync(this, obj.Title, obj.Message, obj.LoginDialogSettings)
                .ConfigureAwait(true);

            obj.Callback?.Invoke(result);
        }

        /// <summary>
        /// Moves the update to a pool thread so the sender is not blocked waiting for the lock.
        /// </summary>
        private async Task ShowProgressAsync(GTShowProgressDialogMessage obj)
        {
            await Task.Run(() =>
            {
                try
                {
                    // The queues are shared with the open and close handlers, which run on other
                    // threads.
                    lock (_msgWaiting)
                    {
                        CalcProgress(obj);
                    }
                }
                catch
                {
                    // ignored
                }
            });
        }

        /// <summary>
        /// OpenProgress passes neither closeable nor settings, so the dialog has no cancel button
        /// and uses default settings. Semaphore2 stays held across the awaits here, so a close
        /// cannot start until the controller exists and its queued updates are replayed.
        /// </summary>
        private async Task ShowProgressCoordinatorAsync(GTOpenProgressDialogMessage obj, bool closeable = false, MetroDialogSettings? settings = null)
        {
            await Semaphore2.WaitAsync();

            try
            {
                lock (_msgWaiting)
                {
                    // OpenProgress has usually added this entry already, so it is added only if
                    // missing.
                    if (_waitingDialog.TrueForAll(x => x.Id != obj.Id))
                    {
                        _waitingDialog.Add(obj);
                    }
                }

                if (_pdc == null)
                {
                    settings ??= new MetroDialogSettings();

                    _currentOpenDialog = obj.Id;
                    _pdc = await _dialogCoordinator.ShowProgressAsync(this, obj.Title, obj.Detail ?? string.Empty,
                        closeable, settings);
                    // The bar stays indeterminate until the first update brings a real progress
                    // value.
                    _pdc.SetIndeterminate();
                    lock (_msgWaiting)
                    {
                        // The title was given when the controller was created, so this id no
                        // longer waits for one.
                        _waitingDialog.Remove(obj);
                    }

                    Thread.Sleep(200);
                }

                if (_currentOpenDialog > obj.Id)
                {
                    // A higher id took ownership during the await, so this dialog's title and
                    // updates must not replace it.
                    return;
                }

                _pdc.SetTitle(obj.Title);

                lock (_msgWaiting)
                {
                    if (!_msgWaiting.TryGetValue(obj.Id, out var msgWaitingList))
                    {
                        return;
                    }

                    var msgList = msgWaitingList;
                    while (msgList.Count > 0)
                    {
                        // These updates queued while the controller did not exist, and
                        // CalcProgress now applies them because this id owns the dialog.
                        ShowProgress(null, msgList.Dequeue());

                    } 
                }
            }
            finally
            {
                Semaphore2.Release();
            }
        }
    }
}
