/*
 * Starter-mode main view model that fills the generic base's command hooks by sending messenger
 * messages, opening help, log and flyout views, and launching a second admin process of the same
 * executable. It also keeps a "Messages" entry in both OptionsMenu and MenuItemList, which must
 * hold the same item object at matching positions. That entry is rebuilt whenever a
 * GTAppDefinitionBuildedMessage arrives and again after the user opens the alert view. Menu work
 * runs through GTDispatcherHelper on the UI thread, while the message-count query is answered
 * through the same messenger.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using PostSharp.Patterns.Model;
using Shared;
using Shared.AppStatus;
using Shared.Config;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.UI;
using Shared.Util;
using Shared.ViewModel;
using SVGImage.SVG;
using Thread = System.Threading.Thread;
using MenuItem = Shared.ViewModel.MenuItem;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged]
    public class GTStarterMainViewModel : GTGenericMainViewModel
    {
        /// <summary>
        /// Language key used both to translate the label and to store it in LabelLangKey.
        /// </summary>
        private const string MenuUserMessages = "Menu_UserMessages";
        private const string MenuUserMessagesTooltip = "Menu_UserMessages_Tooltip";
        /// <summary>
        /// One command instance is shared by every message menu item built below, so rebuilding the
        /// item never creates a new command.
        /// </summary>
        private readonly GTDelegateCommand _openMessage;

        public GTStarterMainViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
        {
            _openMessage = new GTDelegateCommand(ShowUserAlertMsg);
            // Each app-definition-built message rebuilds the message menu item, so counts are
            // refreshed after the definition changes.
            GTMessenger.Register<GTAppDefinitionBuildedMessage>(this, SetMessageMenuItem);
        }

        protected override void OpenAboutCmd()
        {
            var view = new GTAbout(GTAppUtil.GetHelpFile("about.html"));
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, true, view, view.ShowBrowser));
        }

        protected override void OpenAdminMessagesCmd()
        {
            ShowUserAlertMsg();
        }

        protected override void OpenLogFileCmd()
        {
            OpenLogFile();
        }

        protected override void OpenSyncLogFileCmd()
        {
            // If the sync log does not exist in the user home folder, nothing happens and no error
            // is shown.
            if (File.Exists(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), Globals.SyncLogfileName)))
            {
                // UseShellExecute lets the shell open the log file with its associated program
                // instead of treating it as an executable.
                var start = new ProcessStartInfo
                {
                    FileName = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), Globals.SyncLogfileName),
                    UseShellExecute = true
                };
                Process.Start(start);
            }
        }

        protected override void OpenTheOther()
        {
            // Users without the project-configurator right get no reaction at all.
            if (!UserContext.UserRights.CanEnterProjectConfigurator) return;
            Logger.Info("Starting with command {0} and args {1}",GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()), AppContext.CmdArgs.CommandArgsToString(false, 0) + " -gardenor:admin");
            // When sync is paused here, the admin process is started with "-gardenor:noSync" so that it
            // does not sync either.
            var noSyncPause = AppContext.AppStatus.Contains(GTAppStates.SyncPaused) ? "-gardenor:noSync" : string.Empty;
            Process.Start(new ProcessStartInfo(GTAppUtil.GetExecutable(GTAppUtil.GetRootDir()))
            {
                Arguments = AppContext.CmdArgs.CommandArgsToString(false, -1) + " -gardenor:admin " + noSyncPause
            });
        }

        protected override void PauseResumeSyncCmd()
        {
            // The pause state is read from AppStatus, so the command toggles between the two
            // modes. The leave task is not awaited, so this returns before construction mode has
            // been left.
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                LeaveConstructionModeAsync().ConfigureAwait(false);
            }
            else
            {
                EnterConstructionMode();
            }
        }

        protected override void RefreshCmd()
        {
            // The load runs through the UI dispatcher helper, so the waits inside
            // SendDatabaseSelected resume there too.
            GTDispatcherHelper.CheckBeginInvokeOnUI(SendDatabaseSelected);
        }

        protected override void SaveCmd()
        {

        }

        protected override void StartSyncCmd()
        {
            // Sync is forced only by message; whatever listens for GTForceSynchronizationMessage
            // does the work.
            GTMessenger.Send(new GTForceSynchronizationMessage());
        }
        /// <summary>
        /// Replaces the OptionsMenu item tagged "SettingsMenu" in place. First throws when no such
        /// item exists, and the catch then appends the new item to both OptionsMenu and
        /// MenuItemList. On the replace path MenuItemList is left untouched.
        /// </summary>
        public void AddSettingMenu(GTMenuIconItem item)
        {
            try
            {
                var settings = OptionsMenu.First(x => Equals(x.Tag, "SettingsMenu"));
                var index = OptionsMenu.IndexOf(settings);
                OptionsMenu[index] = item;
            }
            catch
            {
                OptionsMenu.Add(item);
                MenuItemList.Add(item);
            }
        }
        /// <summary>
        /// Slot 0 of OptionsMenu holds the user item. If slot 0 already holds one of the three
        /// listed menu types, it is overwritten. Otherwise the item is inserted and every existing
        /// entry shifts down by one.
        /// </summary>
        internal void AddUserImage(HamburgerMenuItem item)
        {
            var currentItem = OptionsMenu[0];
            if (currentItem is GTMenuIconItemDropDown || currentItem is GTMenuImageItem || currentItem is GTMenuIconItem)
            {
                OptionsMenu[0] = item;
            }
            else
            {
                OptionsMenu.Insert(0, item);
            }
        }
        
        #region Private Methods
        /// <summary>
        /// Waits 300 ms and then asks for a project reload. Any exception restarts the whole
        /// method, including the delay, with no limit on retries.
        /// </summary>
        private async void SendDatabaseSelected()
        {
            try
            {
                await System.Threading.Tasks.Task.Delay(300);
                GTMessenger.Send<GTLoadProjectsMessage>();
            }
            catch
            {
                SendDatabaseSelected();
            }
        }
        private void SetMessageMenuItem(object recipient, GTAppDefinitionBuildedMessage obj)
        {
            SetMessageMenuItem();
        }
        private void SetMessageMenuItem()
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => 
            {
                // Count and UnreadCount are read from this same object right after Send, so the
                // receiving handler is expected to fill them in during the call.
                GTRequestAlertMessageCount o = new GTRequestAlertMessageCount();
                GTMessenger.Send(o);

                int index;
                try
                {
                    // When no item carries the "Messages" tag, FirstOrDefault yields null and the
                    // resulting index is used as "not found".
                    var current = OptionsMenu.FirstOrDefault(x => Equals(x.Tag, "Messages"));
                    index = OptionsMenu.IndexOf(current);
                }
                catch
                {
                    index = -1;
                }

                // Three cases are handled. With no messages at all, a plain item without a badge
                // is built. With unread messages, the badge shows the total Count in red. With
                // only read messages, the badge shows Count in gray. For example, Count 5 with
                // UnreadCount 2 gives a red "5", and Count 3 with UnreadCount 0 gives a gray "3".
                if (o.Count == 0 && o.UnreadCount == 0)
                {
                    var newMsg = new GTStandardMenuItem
                    {
                        Icon = new SVGImage.SVG.SVGImage { Source = "GARDENOR;component/Icons/gardenor_starter_menu_message_stroke.svg", Width = 20, Height = 20, OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255) },
                        Label = GTLangUtil.GetTranslation(MenuUserMessages),
                        ToolTip = GTLangUtil.GetTranslation(MenuUserMessagesTooltip),
                        LabelLangKey = MenuUserMessages,
                        ToolTipLangKey = MenuUserMessagesTooltip,
                        Command = _openMessage,
                        Tag = "Messages"
                    };

                    // Any index below 1, including a match at position 0, appends a new item
                    // instead of replacing one. Each list has the item replaced at its own
                    // position.
                    if (index < 1)
                    {
                        OptionsMenu.Add(newMsg);
                        MenuItemList.Add(newMsg);
                    }
                    else
                    {
                        // The old item's position in MenuItemList is looked up before OptionsMenu
                        // is overwritten, because afterwards the old reference is no longer
                        // reachable through OptionsMenu.
                        var listIndex = ((System.Collections.IList)MenuItemList).IndexOf(OptionsMenu[index]);
                        OptionsMenu[index] = newMsg;
                        if (listIndex >= 0) MenuItemList[listIndex] = newMsg;
                        else MenuItemList.Add(newMsg);
                    }
                    return;
                }
                // The badge shows the total Count, not UnreadCount, even though unread messages
                // decide the red color.
                if (o.UnreadCount > 0)
                {
                    var newMsg = new GTBadgedStandardMenuItem
                    {
                        Icon = new SVGImage.SVG.SVGImage { Source = "GARDENOR;component/Icons/gardenor_starter_menu_message_stroke.svg", Width = 20, Height = 20, OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255) },
                        Label = GTLangUtil.GetTranslation(MenuUserMessages),
                        ToolTip = GTLangUtil.GetTranslation(MenuUserMessagesTooltip),
                        LabelLangKey = MenuUserMessages,
                        ToolTipLangKey = MenuUserMessagesTooltip,
                        Command = _openMessage,
                        Tag = "Messages",
                        BadgeValue = o.Count.ToString(),
                        BadgeColor = new SolidColorBrush(Color.FromArgb(255,168,15,42)),
                    };

                    // Same placement rule as the no-message case, either appending or replacing in
                    // both lists.
                    if (index < 1)
                    {
                        OptionsMenu.Add(newMsg);
                        MenuItemList.Add(newMsg);
                    }
                    else
                    {
                        var listIndex = ((System.Collections.IList)MenuItemList).IndexOf(OptionsMenu[index]);
                        OptionsMenu[index] = newMsg;
                        if (listIndex >= 0) MenuItemList[listIndex] = newMsg;
                        else MenuItemList.Add(newMsg);
                    }
                    return;
                }
                else
                {
                    var newMsg = new GTBadgedStandardMenuItem
                    {
                        Icon = new SVGImage.SVG.SVGImage { Source = "GARDENOR;component/Icons/gardenor_starter_menu_message_stroke.svg", Width = 20, Height = 20, OverrideColor = System.Windows.Media.Color.FromRgb(255, 255, 255) },
                        Label = GTLangUtil.GetTranslation(MenuUserMessages),
                        ToolTip = GTLangUtil.GetTranslation(MenuUserMessagesTooltip),
                        LabelLangKey = MenuUserMessages,
                        ToolTipLangKey = MenuUserMessagesTooltip,
                        Command = _openMessage,
                        Tag = "Messages",
                        BadgeValue = o.Count.ToString(),
                        BadgeColor = (SolidColorBrush)System.Windows.Application.Current.FindResource("MahApps.Brushes.Gray6"),
                    };

                    // Same placement rule again, so all three branches leave the two lists holding
                    // the same item.
                    if (index < 1)
                    {
                        OptionsMenu.Add(newMsg);
                        MenuItemList.Add(newMsg);
                    }
                    else
                    {
                        var listIndex = ((System.Collections.IList)MenuItemList).IndexOf(OptionsMenu[index]);
                        OptionsMenu[index] = newMsg;
                        if (listIndex >= 0) MenuItemList[listIndex] = newMsg;
                        else MenuItemList.Add(newMsg);
                    }
                    return;
                } 
            });
        }
        private void ShowUserAlertMsg()
        {
            // The item is rebuilt right after the alert view is requested, so the badge reflects
            // counts that opening the view may have changed.
            GTMessenger.Send(new GTShowUserAlertMessage());
            SetMessageMenuItem();
        }
        #endregion
    }
}
