/*
 * Base for messengers that find message files, open them for the user and record in the user
 * database which ones were read. Subclasses implement DoCheckNewMessages, ForceShowMsg and
 * CountUnreadMessages, and they call ShowMessage, GetReadStatus and SetReadStatus. The public
 * CheckNewMessages and ShowAlertMessages reset the once-per-round notice flag before they delegate
 * to the subclass. The starter, SUT and user database contexts are loaded lazily on first access.
 */
using System;
using System.Diagnostics;
using System.IO;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.Msg;

public abstract class GTAbstractUserMessenger
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = GTContextProvider.LazyLoadContext.UserDatabaseContext;
    private readonly bool _isAlert;
    private readonly bool _isGlobal;
    private readonly string _name;
    /// <summary>
    /// Set after the admin-messages notice is sent, so a round of ShowMessage calls shows that
    /// notice only once.
    /// </summary>
    private bool _infoWasShown;

    protected GTAbstractUserMessenger(string name, bool isGlobal, bool isAlert)
    {
        _isGlobal = isGlobal;
        _isAlert = isAlert;
        // The prefix comes from the app status at construction time, so a later change to the
        // admin status does not change the name used for an existing messenger's read records.
        _name = AppContext.AppStatus.Contains(GTAppStates.Admin) ? "Admin" + name : "User" + name;
    }

    protected GTAppContext AppContext => GTContextProvider.AppContext;
    protected GTStarterContext StarterContext => _starterContextLazy.Value;
    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public abstract void CountUnreadMessages(GTRequestAlertMessageCount msg);

    protected bool GetReadStatus(string messagePath)
    {
        // FileInfo.Length throws FileNotFoundException when the file is missing; the path, size
        // and UTC last-write time all go to the database lookup.
        var fileInfo = new FileInfo(messagePath);
        return UserDbContext.Db.WasMessageRead(_name, messagePath, fileInfo.Length, fileInfo.LastWriteTimeUtc);
    }

    protected void SetReadStatus(string messagePath)
    {
        var fileInfo = new FileInfo(messagePath);
        UserDbContext.Db.MessageRead(_name, messagePath, fileInfo.Length, fileInfo.LastWriteTimeUtc);
    }

    protected void ShowMessage(string file)
    {
        if (!_infoWasShown)
        {
            GTMessenger.Send(new GTAskUserMessage("Msg_MessagesFromAdminTitle", "Msg_MessagesFromAdmin", MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
            _infoWasShown = true;
        }

        try
        {
            var startInfo = new ProcessStartInfo { FileName = file, UseShellExecute = true };
            Process.Start(startInfo);
            // The file is marked read only after the shell start succeeds; a failed start leaves
            // the message unread and is logged instead.
            SetReadStatus(file);
        }
        catch (Exception ex)
        {
            Logger.Info("Help not found {0}", file);
            Logger.Debug(ex);
        }
    }

    protected abstract void DoCheckNewMessages();

    public void CheckNewMessages()
    {
        _infoWasShown = false;
        DoCheckNewMessages();
    }

    public void ShowAlertMessages(bool globalOnly)
    {
        _infoWasShown = false;
        if (_isAlert && _isGlobal)
        {
            ForceShowMsg();
        }
    }

    protected abstract void ForceShowMsg();
}
