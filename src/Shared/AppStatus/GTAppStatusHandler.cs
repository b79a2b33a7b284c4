/*
 * Holds the application's state list and changes it only by vote. The constructor creates the
 * list, registers for GTAddAppStatus and GTRemoveAppStatus messages, and collects the
 * IGTAppStatusVoter instances. For each request, every voter is asked in turn and may list extra
 * states to add or remove. The change goes ahead only if no voter refuses. Afterwards the sender's
 * callback learns the outcome.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

namespace Shared.AppStatus;

/// <summary>
/// The GTAppStatusHandler object.
/// Is used to add or remove a given AppStatus.
/// </summary>
public class GTAppStatusHandler
{
    private readonly GTAppStatus _appStati;
    /// <summary>
    /// Voters consulted on every request; when there are none, every request is accepted.
    /// </summary>
    private readonly List<IGTAppStatusVoter> _decider;
    public bool IsTesting { get; set; }

    public GTAppStatusHandler()
    {
        _appStati = new GTAppStatus();
        // GTMessenger skips a registration if this recipient already has a handler for the message
        // type.
        GTMessenger.Register<GTAddAppStatus>(this, AddAppStatus);
        GTMessenger.Register<GTRemoveAppStatus>(this, RemoveAppStatus);
        _decider = GTClassUtil.GetInstancesForType<IGTAppStatusVoter>(typeof(IGTAppStatusVoter));
    }

    public bool Contains(GTAppStates status) => _appStati.Contains(status);

    public GTAppStatus GetAppStati() => _appStati;

    /// <summary>
    /// Removes the APP_STATUS for Mode Borrow
    /// </summary>
    public void RemoveBorrow() => _appStati.Remove(GTAppStates.Borrow);

    /// <summary>
    /// Fires an appstatus-changed event manually.
    /// This is for backward compatibility, BUT it should be refactored!
    /// </summary>
    public void ThrowAppStatusChanged() => _appStati.ThrowAppStatusChanged();

    private void AddAppStatus(object recipient, GTAddAppStatus obj)
    {
        bool canAdd = true;
        List<GTAppStates> toBeAdded = new();
        List<GTAppStates> toBeRemoved = new();

        foreach (IGTAppStatusVoter decider in _decider)
        {
            // The & in &= does not short-circuit, so every voter runs and fills the lists even
            // after an earlier refusal; a single false blocks the change.
            canAdd &= decider.VoteAdd(obj.NewState, _appStati, toBeAdded, toBeRemoved);
        }

        if (canAdd)
        {
            // The requested state joins the voters' additions; GTAppStatus.Add ignores it if it is
            // already present.
            toBeAdded.Add(obj.NewState);
            // Removals run before additions, so a state listed in both lists ends up present.
            DoRemove(toBeRemoved);
            DoAdd(toBeAdded);
        }

        // Called whether or not anything changed, passing the vote result.
        obj.Execute(canAdd);
    }

    private void DoAdd(IEnumerable<GTAppStates> toBeAdded)
    {
        foreach (GTAppStates state in toBeAdded)
        {
            _appStati.Add(state);
        }
    }

    private void DoRemove(IEnumerable<GTAppStates> toBeRemoved)
    {
        foreach (GTAppStates state in toBeRemoved)
        {
            _appStati.Remove(state);
        }
    }

    private void RemoveAppStatus(object recipient, GTRemoveAppStatus obj)
    {
        bool canRemove = true;
        List<GTAppStates> toBeAdded = new();
        List<GTAppStates> toBeRemoved = new();

        foreach (IGTAppStatusVoter decider in _decider)
        {
            canRemove &= decider.VoteRemove(obj.RemoveState, _appStati, toBeAdded, toBeRemoved);
        }

        if (canRemove)
        {
            // Mirrors AddAppStatus: the requested state joins the removals, and removals still run
            // first, so a state a voter also lists for adding stays present.
            toBeRemoved.Add(obj.RemoveState);
            DoRemove(toBeRemoved);
            DoAdd(toBeAdded);
        }

        obj.Execute(canRemove);
    }
}
