/*
 * Creates every messenger instance and fans messenger events out to them: unread-alert counts,
 * forced alert display and, once started, new-message checks after each finished sync. Setup runs
 * on the thread pool, so _messengers stays null until that task has built the list. The handlers
 * are registered only after the list is built.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using NLog;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace GARDENOR.Shared.Msg;

public class GTUserMessageService
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private List<GTAbstractUserMessenger> _messengers;

    public GTUserMessageService()
    {
        Task.Run(() =>
        {
            Logger.Info("Starting User Messaging Service");
            _messengers = GTClassUtil.GetInstancesForType<GTAbstractUserMessenger>(typeof(GTAbstractUserMessenger));
            GTMessenger.Register<GTStopMessengerMsg>(this, Stop);
            GTMessenger.Register<GTStartMessengerMsg>(this, Start);
            GTMessenger.Register<GTShowUserAlertMessage>(this, ShowAlertMessages);
            GTMessenger.Register<GTRequestAlertMessageCount>(this, CountAlertMessages);
            Logger.Info("Finished User Messaging Service");
        });
    }

    private void CountAlertMessages(object recipient, GTRequestAlertMessageCount obj)
    {
        foreach (var messenger in _messengers)
        {
            messenger.CountUnreadMessages(obj);
        }
    }

    private void InformMessenger(object recipient, GTSyncFinishedMessage obj)
    {
        foreach (var messenger in _messengers)
        {
            messenger.CheckNewMessages();
        }
    }

    private void ShowAlertMessages(object recipient, GTShowUserAlertMessage obj)
    {
        foreach (var messenger in _messengers)
        {
            messenger.ShowAlertMessages(true);
        }
    }

    private void Start(object recipient, GTStartMessengerMsg msg)
    {
        Logger.Info("Starting User Messaging Actived");
        // Start adds only this handler, so syncs that finish before a start message do not trigger
        // message checks.
        GTMessenger.Register<GTSyncFinishedMessage>(this, InformMessenger);
    }

    private void Stop(object recipient, GTStopMessengerMsg message)
    {
        Logger.Info("Starting User Messaging Deactived");
        // Removes every registration of this recipient, including the start, stop, alert and count
        // handlers added in the constructor.
        GTMessenger.UnregisterAll(this);
    }
}
