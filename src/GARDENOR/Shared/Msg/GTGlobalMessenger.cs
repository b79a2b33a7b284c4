/*
 * Shows administrator alerts to the user; each file in the root information directory whose name
 * starts with "alert" counts as one message. A routine check shows only the unread messages. A
 * forced show displays all of them, or a no-message dialog when there are none or listing fails.
 * Nothing is shown while the app has Admin status. CountUnreadMessages adds to the counts of a
 * shared request message, so several messengers can contribute totals.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.Msg;

public class GTGlobalMessenger : GTAbstractUserMessenger
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public GTGlobalMessenger() : base("Global", true, true)
    {
    }

    protected override void DoCheckNewMessages()
    {
        DoShowMsgs(false);
    }

    protected override void ForceShowMsg()
    {
        DoShowMsgs(true);
    }

    public override void CountUnreadMessages(GTRequestAlertMessageCount msg)
    {
        var files = GetFiles();
        // The total is added before read status is checked, so if a status lookup throws, the
        // total still counts while the unread count gains nothing.
        msg.Count += files.Count;
        try
        {
            msg.UnreadCount += files.Count(file => !GetReadStatus(file));
        }
        catch
        {
            // ignored
        }
    }

    private void DoShowMsgs(bool force)
    {
        try
        {
            // Admin sessions never see the alerts, even when a forced show is requested.
            if (AppContext.AppStatus.Contains(GTAppStates.Admin))
            {
                return;
            }

            var files = GetFiles();
            if (force && files.Count == 0)
            {
                GTMessenger.Send(new GTAskUserMessage("Msg_NoMessageFromAdminTitle", "Msg_NoMessageFromAdmin", MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
                return;
            }

            // A forced show displays read messages too; a routine check shows only the unread
            // ones.
            foreach (var file in files.Where(file => force || !GetReadStatus(file)))
            {
                Logger.Info("Showing Message {0}", file);
                ShowMessage(file);
            }
        }
        catch
        {
            // Any failure during a forced show is reported to the user as having no messages;
            // routine checks fail silently.
            if (force)
            {
                GTMessenger.Send(new GTAskUserMessage("Msg_NoMessageFromAdminTitle", "Msg_NoMessageFromAdmin", MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
            }
        }
    }

    private static List<string> GetFiles()
    {
        try
        {
            // The prefix match ignores case. A missing or unreadable directory yields an empty
            // list, so callers never receive null.
            return Directory
                .GetFiles(GTAppUtil.GetRootInformationDir())
                .Where(x => Path.GetFileName(x)
                    .StartsWith("alert", StringComparison.OrdinalIgnoreCase))
                .ToList();
        }
        catch
        {
            return new List<string>(0);
        }
    }
}
