/*
 * Drives the administrator's main window: it builds the navigation menu and a single save entry in
 * the options menu, then runs the save, push, log, sync and restart commands. The constructor
 * picks a git push entry or a plain save entry from the type of the first sync server, and stores
 * it in _saveItem. That field is the state the message handlers and the save callback share.
 * Saving starts in SaveCmd or PushCmd; when authentication settings changed, SaveCmd first runs a
 * test login through PerformTestLogin, DoLogin and StartSaveDb before SaveDb. SaveDb sends a save
 * message whose callback reports the result and resets the saved-auth flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Input;
using Database.Model.Templates.System;
using GARDENOR.Comm;
using GARDENOR.Context;
using GARDENOR.Shared.Converter;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Sync.Impl_V2;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.AspNetCore.SignalR.Client;
using PostSharp.Patterns.Model;
using Shared;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.UI;
using Shared.Util;
using Shared.ViewModel;
using Shared.ViewModel.MenuItem;
using SVGImage.SVG;
using MessageDialogResult = MahApps.Metro.Controls.Dialogs.MessageDialogResult;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// Admin variant of the generic main view model; it overrides the menu commands and owns the
    /// save or push entry.
    /// </summary>
    public class GTAdminMainViewModel : GTGenericMainViewModel
    {
        /// <summary>
        /// The one options-menu entry whose command is either PushCmd or SaveCmd; SetGitIcon or
        /// SetSaveIcon creates it in the constructor's UI-thread block, and the message handlers
        /// and the SaveDb callback dereference it later.
        /// </summary>
        private GTMenuItem
            _saveItem;

        /// <summary>
        /// Makes sure the wrong-owner dialog is queued at most once per instance; after the first
        /// failed owner check, later failed checks return false silently.
        /// </summary>
        private bool _wasInformed;

        public GTAdminMainViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
        {
            // Both handlers skip git setups and otherwise marshal the change of the save entry's
            // enabled state to the UI thread.
            GTMessenger.Register<GTDbAfterSaveMessage>(this, ActivateSaveItem);
            GTMessenger.Register<GTChangeSaveButtonStatusMessage>(this, ChangeSaveButtonStatus);
            // Menu items hold SVGImage elements, which are made on the UI thread.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                AddNavigationItem("Configurator/UI/GTProjectUi.xaml", "gardenor_project_stroke", "Menu_Projects");
                AddNavigationItem("Configurator/UI/gtconfigglobal.xaml", "gardenor_configurator_konfiguration_stroke", "Menu_Configuration");
                AddNavigationItem("Configurator/UI/GTConfigGroups.xaml", "gardenor_computer_stroke", "Menu_Resources");
                AddNavigationItem("Configurator/UI/GTGroupingUi.xaml", "ContentDuplicate", "Menu_Groupings");
                AddNavigationItem("Configurator/UI/GTOrgChart.xaml", "gardenor_unit_stroke", "Menu_OrgChart");
                AddNavigationItem("Configurator/UI/GTSyncServers.xaml", "gardenor_info_stroke", "Menu_SyncServers");
                // Only the first sync server decides; a null list or an empty list gives the plain
                // save entry.
                if (SyncContext.GetSyncServer?.FirstOrDefault()?.SyncType == GTSyncType.Git)
                    SetGitIcon();
                else
                    SetSaveIcon();
            });
        }

        protected override void OpenAboutCmd()
        {
            var ucAbout = new GTAbout(GTAppUtil.GetHelpFile("about.html"));
            // The About control is shown as a flyout at the top, with its browser-show action
            // passed along.
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, ucAbout, ucAbout.ShowBrowser));
        }

        protected override void OpenAdminMessagesCmd()
        {
            GTMessenger.Send(new GTShowUserAlertMessage());
        }

        protected override void OpenLogFileCmd()
        {
            OpenLogFile();
        }

        protected override void OpenSyncLogFileCmd()
        {
            // The log is opened with its associated program through the shell, and only when it
            // exists in the user home; otherwise the command does nothing.
            if (File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), Globals.SyncLogfileName)))
            {
                var psi = new ProcessStartInfo();
                psi.FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), Globals.SyncLogfileName);
                psi.UseShellExecute = true;
                Process.Start(psi);
            }
        }

        protected override void OpenTheOther()
        {
            Logger.Info("Starting with command {0} and args {1}", GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()),
                AppContext.CmdArgs.CommandArgsToString(false, 0));

            // When sync is paused, the new process gets an extra no-sync argument; otherwise the
            // empty string only leaves a trailing space in the argument line.
            var
                addArg =
                    AppContext.AppStatus.Contains(
                        GTAppStates.SyncPaused)
                        ? "-gardenor:noSync"
                        : string.Empty;

            // Starts another instance of the executable from the root directory with the current
            // command arguments, after logging the same executable and arguments.
            var psi =
                new ProcessStartInfo(
                    GTAppUtil.GetExecutable(
                        GTAppUtil.GetRootDir()))
                {
                    Arguments =
                        $"{AppContext.CmdArgs.CommandArgsToString(false, -1)} {addArg}"
                };
            Process.Start(psi);
        }

        protected override void PauseResumeSyncCmd()
        {
            // Users without the pause right get no effect; the others toggle between entering and
            // leaving construction mode, based on whether SyncPaused is in the app status.
            if (!UserContext.UserRights.CanPauseSync)
            {
                return;
            }

            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                // The returned task is not awaited, so the command returns before leaving
                // construction mode has finished.
                LeaveConstructionModeAsync().ConfigureAwait(false);
            }
            else
            {
                EnterConstructionMode();
            }
        }

        /// <summary>
        /// Git variant of saving: it saves, pushes every repository with the stored git credentials
        /// and clears the auth-changed flag. Closing the success dialog starts a new thread that
        /// sends the project validation. Any exception from these steps ends in an error dialog
        /// that shows the exception message.
        /// </summary>
        protected void PushCmd()
        {
            try
            {
                SaveDb();
                GTGitPushWorker.PushAllRepos(SutDbContext.Db.GetGitCredentials());
                GTContextProvider.LazyLoadContext.StarterContext.Value
                    .AuthChanged = false;
                GTMessenger.Send(new GTAskUserMessage("Dialog_SavingDataBase", "Dialog_SavingDataBaseSucc",
                    MessageDialogStyle.Affirmative,
                    _ => { new System.Threading.Thread(GTCommClient.SendValidateProjectsStarter).Start(); },
                    GTAskUserMessage.OkCancelDialogSettings));
            }
            catch (Exception e)
            {
                GTMessenger.Send(new GTAskUserMessage("Dialog_SavingDataBaseError", "Global_Empty", null, e.Message,
                    MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
            }
        }

        /// <summary>
        /// Refresh does nothing in the admin window.
        /// </summary>
        protected override void RefreshCmd()
        {
        }

        /// <summary>
        /// Saves directly when no authentication setting changed. Otherwise the provider read from
        /// system environment 1 decides the path. "Windows User" clears the current user, takes the
        /// OS account name and saves. Any other value, null included, needs a test login first: for
        /// example "Azure SSO" contains "SSO", so DoLogin runs with the OS user name and an empty
        /// password, while a null provider shows the login dialog.
        /// </summary>
        protected override void SaveCmd()
        {
            var authProvider =
                SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L)
                    ?.AuthProvider;
            if (GTContextProvider.LazyLoadContext.StarterContext.Value
                .AuthChanged)
            {
                if (!string.Equals(authProvider, "Windows User"))
                {
                    PerformTestLogin(authProvider?.Contains("SSO") ?? false);
                }
                else
                {
                    UserContext.CurrentUser = null;
                    GTAppUtil.SetUserName(Environment.UserName);
                    SaveDb();
                }
            }
            else
            {
                SaveDb();
            }
        }

        protected override void StartSyncCmd()
        {
            GTMessenger.Send(new GTForceSynchronizationMessage());
        }

        /// <summary>
        /// Replaces the entry tagged "SettingsMenu" in place, in OptionsMenu only. When no such
        /// entry exists, First throws, and the catch appends the item to both OptionsMenu and
        /// MenuItemList instead.
        /// </summary>
        public void AddSettingMenu(GTMenuIconItem item)
        {
            try
            {
                var itemToRemove =
                    this.OptionsMenu.First(x =>
                        object.Equals(x.Tag, "SettingsMenu"));
                var idx = this.OptionsMenu.IndexOf(itemToRemove);
                this.OptionsMenu[idx] = item;
            }
            catch
            {
                this.OptionsMenu.Add(item);
                this.MenuItemList.Add(item);
            }
        }

        /// <summary>
        /// After a database save, re-enables the save entry on the UI thread, except under git
        /// sync, where the owner check controls the entry.
        /// </summary>
        private void ActivateSaveItem(object recipient, GTDbAfterSaveMessage obj)
        {
            var syncServer =
                SyncContext.GetSyncServer?.FirstOrDefault();
            if (syncServer?.SyncType == GTSyncType.Git)
            {
                return;
            }

            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _saveItem.IsEnabled = true;
            });
        }
        
        /// <summary>
        /// Builds a white 20x20 SVG icon from the Icons resource folder and translates the label
        /// and its "_Tooltip" key. It keeps both keys on the item and adds the item to Menu and
        /// MenuItemList.
        /// </summary>
        private void AddNavigationItem(string page, string icon, string langKey)
        {
            var item = new GTMenuItem
            {
                Icon = new SVGImage.SVG.SVGImage
                {
                    Source = $"GARDENOR;component/Icons/{icon}.svg", Width = 20, Height = 20,
                    OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255)
                },
                Label = GTLangUtil.GetTranslation(langKey),
                ToolTip = GTLangUtil.GetTranslation(langKey + "_Tooltip"),
                LabelLangKey = langKey,
                ToolTipLangKey = langKey + "_Tooltip",
                NavigationDestination = new Uri(page, UriKind.Relative)
            };
            Menu.Add(item);
            MenuItemList.Add(item);
        }

        /// <summary>
        /// Gets the current user's id by name, or saves a new user entry built from the current
        /// user's fields and uses its id; that user is then added to the admin group. Without a
        /// current user nothing happens.
        /// </summary>
        private void AddToAdminRole()
        {
            var user = UserContext.CurrentUser;
            if (user != null)
            {
                long userId =
                    SutDbContext.Db.GetUserByName(user.Name)?.IntUserId
                    ?? SutDbContext.Db.SaveUser(
                        new GTSimpleGroupEntryDto(user.Name, user.Name,
                            user.AlternateUserName1, user.FullName, "",
                            user.Email, user.Locked == GTYesNo.Yes, false,
                            GTGroupType.User)).Id;

                SutDbContext.Db.AddNamedUserToAdmin(userId);
            }
        }

        /// <summary>
        /// Sets the save entry's enabled state from the message, except under git sync.
        /// </summary>
        private void ChangeSaveButtonStatus(Object recipient,
            GTChangeSaveButtonStatusMessage obj)
        {
            var syncServer =
                SyncContext.GetSyncServer?.FirstOrDefault();
            if (syncServer?.SyncType == GTSyncType.Git)
            {
                return;
            }

            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _saveItem.IsEnabled = obj.IsActive;
            });
        }

        /// <summary>
        /// Returns true only when the .git folder in the root directory exists and its NTAccount
        /// owner equals the current Windows identity name, ignoring case. It serves both as the
        /// push entry's initial IsEnabled and as its CanExecute, so it can run many times.
        /// </summary>
        private bool CheckOwnerFolder()
        {
            var gitFolder = Path.Combine(GTAppUtil.GetRootDir(), ".git");
            if (Directory.Exists(gitFolder))
            {
                var di = new DirectoryInfo(gitFolder);
                var directorySecurity = di.GetAccessControl();
                var dirAccessRule =
                    directorySecurity.GetOwner(typeof(System.Security.Principal.NTAccount));
                var user =
                    System.Security.Principal.WindowsIdentity.GetCurrent()
                        .Name;
                if (dirAccessRule.Value.Equals(user,
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            if (_wasInformed)
            {
                return false;
            }

            // The dialog is sent after a 10 s delay on a background task that is not awaited, so
            // the caller gets false right away.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(10000);
                GTMessenger.Send(new GTAskUserMessage("Git_Wrong_owner", "Git_Wrong_owner_Info", MessageDialogStyle.Affirmative));
            });

            _wasInformed = true;
            return false;
        }
        
        /// <summary>
        /// The requester is stored on the validation context before it runs. Response "1" counts as
        /// success and goes on to saving; any other response goes to the failure handler.
        /// </summary>
        private void DoLogin(string userName, string pwd)
        {
            this.ValidationContext.CustomAuthRequester = new GTCustomAuthRequester(userName, pwd);
            var response = this.ValidationContext.CustomAuthRequester.ExecuteLogin();
            if (response != "1")
            {
                this.HandleTestLoginFailed(userName, pwd, response);
            }
            else
            {
                this.StartSaveDb(userName, pwd);
            }
        }

        /// <summary>
        /// Maps "2" to an offline message and "0" to a wrong-credentials message, and shows any
        /// other response text as it stands. Answering yes still saves, with the login recorded as
        /// unsuccessful.
        /// </summary>
        private void HandleTestLoginFailed(string userName, string pwd, string response)
        {
            var msg = response switch
            {
                "2" => GTLangUtil.GetTranslation("Login_Error_Offline"),
                "0" => GTLangUtil.GetTranslation("Login_Error_WrongUsernamePw"),
                _ => response
            };

            GTMessenger.Send(new GTAskUserMessage("Login_Failed_Title", "Login_Failed_Save", null, msg, MessageDialogStyle.AffirmativeAndNegative, 
                ret =>
                {
                    if (ret == MessageDialogResult.Affirmative)
                    {
                        this.StartSaveDb(userName, pwd, false);
                    }
                }, GTAskUserMessage.YesNoDialogSettings));
        }

        /// <summary>
        /// Without SSO, a login dialog asks for credentials; a null result means it was cancelled
        /// and nothing is saved. With SSO, the OS user name and an empty password are checked
        /// directly.
        /// </summary>
        private void PerformTestLogin(bool isSso)
        {
            if (!isSso)
            {
                GTMessenger.Send(new GTShowLoginMessage(
                    "Login_Title", "Login_Text", new LoginDialogSettings()
                    {
                        ColorScheme = GTContextProvider.MainWindow.MetroDialogOptions.ColorScheme,
                        DialogResultOnCancel = MessageDialogResult.Canceled,
                        InitialUsername = string.Empty,
                        EnablePasswordPreview = false,
                        OwnerCanCloseWithDialog = true,
                        RememberCheckBoxVisibility = Visibility.Collapsed,
                        DefaultButtonFocus = MessageDialogResult.Affirmative,
                        UsernameCharacterCasing = CharacterCasing.Normal,
                        NegativeButtonVisibility = Visibility.Visible,
                        NegativeButtonText = GTLangUtil.GetTranslation("Global_Cancel"),
                    },
                    ret =>
                    {
                        if (ret == null)
                        {
                            return;
                        }

                        this.DoLogin(ret.Username, ret.Password);
                    }));
            }
            else
            {
                this.DoLogin(Environment.UserName, "");
            }
        }

        /// <summary>
        /// Saving runs through a message; the callback gets a success flag and an error text, and
        /// it re-reads the first sync server to pick the git or non-git handling.
        /// </summary>
        private void SaveDb()
        {
            GTMessenger.Send(
                new GTSaveDatabaseMessage((result, error) =>
                {
                    var syncServer =
                        SyncContext.GetSyncServer?.FirstOrDefault();
                    // On git sync the auth flag is reset only after a successful save and only the
                    // error dialog is shown; the success dialog and the re-disabling of the save
                    // item are skipped.
                    if (syncServer?.SyncType == GTSyncType.Git)
                    {
                        if (result)
                        {
                            GTContextProvider
                                .LazyLoadContext.StarterContext.Value
                                .AuthChanged = false;
                        }
                        else
                        {
                            GTMessenger.Send(new GTAskUserMessage(
                                "Dialog_SavingDataBaseError", "Global_Empty",
                                null, error, MessageDialogStyle.Affirmative,
                                GTAskUserMessage.OkCancelDialogSettings));
                        }
                    }
                    else
                    {
                        // On success outside git, the save entry is disabled again until a later
                        // message re-enables it. The auth flag is cleared, and closing the success
                        // dialog starts project validation on a new thread.
                        if (result)
                        {
                            syncServer =
                                SyncContext.GetSyncServer?.FirstOrDefault();
                            if (syncServer?.SyncType !=
                                GTSyncType.Git)
                            {
                                _saveItem.IsEnabled = false;
                            }

                            GTContextProvider
                                .LazyLoadContext.StarterContext.Value
                                .AuthChanged = false;
                            GTMessenger.Send(new GTAskUserMessage(
                                "Dialog_SavingDataBase",
                                "Dialog_SavingDataBaseSucc", MessageDialogStyle.Affirmative, _ =>
                                {
                                    new System.Threading.Thread(GTCommClient
                                        .SendValidateProjectsStarter).Start();
                                }, GTAskUserMessage.OkCancelDialogSettings));
                        }
                        else
                        {
                            GTMessenger.Send(new GTAskUserMessage(
                                "Dialog_SavingDataBaseError", "Global_Empty",
                                null, error, MessageDialogStyle.Affirmative,
                                GTAskUserMessage.OkCancelDialogSettings));
                        }
                    }
                }));
        }

        private void SetGitIcon()
        {
            var pushCommand = new GTDelegateCommand(PushCmd);

            // Creates .gitpause in the root directory, backs up .gitignore to .gitignoreUser and
            // overwrites .gitignore with .gitignoreLocal, replacing existing targets.
            File.Create(Path.Combine(GTAppUtil.GetRootDir(), ".gitpause"));
            File.Copy(Path.Combine(GTAppUtil.GetRootDir(), ".gitignore"),
                Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreUser"), true);
            File.Copy(Path.Combine(GTAppUtil.GetRootDir(), ".gitignoreLocal"),
                Path.Combine(GTAppUtil.GetRootDir(), ".gitignore"), true);

            var svgImage =
                new SVGImage.SVG.SVGImage()
                {
                    Source = "GARDENOR;component/Icons/git.svg",
                    Width = 20,
                    Height = 20
                };

            // The icon color is bound to the Foreground of the nearest ListBoxItem through the
            // brush-to-color converter, so the icon follows the entry's text color.
            var binding = new Binding("Foreground");
            binding.Converter = new GTBrushToColorConverter();
            binding.RelativeSource = new RelativeSource()
            {
                Mode = RelativeSourceMode.FindAncestor,
                AncestorType =
                    typeof(ListBoxItem),
                AncestorLevel = 1
            };
            BindingOperations.SetBinding(svgImage,
                SVGImage.SVG.SVGImage.OverrideColorProperty, binding);

            _saveItem = new GTMenuItem()
            {
                Icon = svgImage,
                Label =
                    GTLangUtil.GetTranslation("Menu_DataBaseRelaod"),
                ToolTip =
                    GTLangUtil.GetTranslation(
                        "Menu_DataBaseRelaod_Tooltip"),
                LabelLangKey = "Menu_DataBaseRelaod",
                ToolTipLangKey =
                    "Menu_DataBaseRelaod_Tooltip",
                Command = pushCommand,
                IsEnabled = this.CheckOwnerFolder(),
            };

            pushCommand.SetCanExecute(CheckOwnerFolder);
            this.OptionsMenu.Add(_saveItem);
            this.MenuItemList.Add(_saveItem);
            // The push command also becomes the view model's SaveCommand, so saving in git mode
            // pushes.
            this.SaveCommand = pushCommand;
        }

        private void SetSaveIcon()
        {
            // The plain save entry starts disabled; the save and button-status messages enable it,
            // and CanExecute mirrors IsEnabled.
            var saveCommand = new GTDelegateCommand(SaveCmd);

            var svgImage =
                new SVGImage.SVG.SVGImage()
                {
                    Source =
                        "GARDENOR;component/Icons/gardenor_configurator_save_stroke.svg",
                    Width = 20,
                    Height = 20
                };

            var binding = new Binding("Foreground");
            binding.Converter = new GTBrushToColorConverter();
            binding.RelativeSource = new RelativeSource()
            {
                Mode = RelativeSourceMode.FindAncestor,
                AncestorType =
                    typeof(ListBoxItem),
                AncestorLevel = 1
            };
            BindingOperations.SetBinding(svgImage,
                SVGImage.SVG.SVGImage.OverrideColorProperty, binding);

            this._saveItem = new GTMenuItem()
            {
                Icon = svgImage,
                Label =
                    GTLangUtil.GetTranslation("Menu_DataBaseRelaod"),
                ToolTip =
                    GTLangUtil.GetTranslation(
                        "Menu_DataBaseRelaod_Tooltip"),
                LabelLangKey = "Menu_DataBaseRelaod",
                ToolTipLangKey =
                    "Menu_DataBaseRelaod_Tooltip",
                Command = saveCommand,
                IsEnabled = false
            };
            saveCommand.SetCanExecute(() => this._saveItem.IsEnabled);
            this.OptionsMenu.Add(this._saveItem);
            this.MenuItemList.Add(this._saveItem);
            this.SaveCommand = saveCommand;
        }

        private void StartSaveDb(string userName, string pwd, bool success = true)
        {
            // The stored user name prefers the current user's name over the typed one. The
            // password is stored encrypted and the last used user is recorded with the login
            // outcome. After that the user is made an admin and the database is saved.
            GTAppUtil.SetUserName(UserContext.CurrentUser?.Name ?? userName);
            GTAppUtil.SetPasswordEncrypted(pwd);
            UserDbContext.Db.SaveLastUsedUser(userName, success);
            this.AddToAdminRole();
            this.SaveDb();
        }
    }
}
