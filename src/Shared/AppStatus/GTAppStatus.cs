/*
 * A list of application states that reports every change through GTMessenger. Add skips a state
 * the list already holds; otherwise it appends the state under a lock and sends a
 * GTAppStatusChangedMessage. Remove sends that message only when a state was really removed.
 * Removing InstallSyncRunning also sends GTLoadProjectsMessage.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Shared.Messages;
using Shared.Messages.Impl;

namespace Shared.AppStatus;

public class GTAppStatus : List<GTAppStates>
{
    /// <summary>
    /// Static, so one lock is shared by every GTAppStatus instance.
    /// </summary>
    private static readonly object Lock = new();

    public new void Add(GTAppStates state)
    {
        if (Contains(state))
        {
            return;
        }

        lock (Lock)
        {
            base.Add(state);
            // The property name is the state's numeric value as text; for example, a state with
            // value 3 is announced as "3".
            GTMessenger.Send(
                new GTAppStatusChangedMessage(
                    this,
                    new PropertyChangedEventArgs(((int)state).ToString())
                )
            );
        }
    }

    public new void Remove(GTAppStates state)
    {
        lock (Lock)
        {
            bool removeState = base.Remove(state);
            if (removeState)
            {
                GTMessenger.Send(
                    new GTAppStatusChangedMessage(
                        this,
                        new PropertyChangedEventArgs(((int)state).ToString())
                    )
                );
            }

            // Tied to an actual removal, so removing an absent InstallSyncRunning does not trigger
            // a project reload.
            if (removeState && state == GTAppStates.InstallSyncRunning)
            {
                GTMessenger.Send(new GTLoadProjectsMessage());
            }
        }
    }

    // This will just fire the changed event for all subscribers.
    public void ThrowAppStatusChanged() => GTMessenger.Send(
            new GTAppStatusChangedMessage(this, new PropertyChangedEventArgs(string.Empty))
        );
}
