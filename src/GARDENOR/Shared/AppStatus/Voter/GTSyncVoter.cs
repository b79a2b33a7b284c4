/*
 * Handles states whose voter attribute is "SyncStates". Most changes are refused unless SyncMode
 * or Worker is present. UnderConstruction pauses sync: adding it clears the alert, disabled,
 * enabled and manual states and adds SyncPaused, and removing it restores SyncEnabled. Other
 * additions first pass CheckSyncState, which keeps SyncDisabled, Syncalert and SyncEnabled from
 * standing together. They then pass CheckSyncRunningFlags, which turns any running flag into
 * SyncRunning. Removals keep SyncRunning until its last running flag is gone.
 */
using System.Collections.Generic;
using Shared.AppStatus;
using Shared.Enums;
using Shared.Extensions;

namespace GARDENOR.Shared.AppStatus.Voter;

class GTSyncVoter : IGTAppStatusVoter
{
	public bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!MustBeVoted(newState))
		{
			return true; // Not for us
		}

		// These two states are accepted with no side effects and skip the SyncMode/Worker
		// requirement below.
		if (newState == GTAppStates.SyncAlertServerUpdate || newState == GTAppStates.ManualSync)
		{
			return true;
		}

		if (!currentStates.Contains(GTAppStates.SyncMode) && !currentStates.Contains(GTAppStates.Worker))
		{
			return false;
		}

		if (!currentStates.Contains(GTAppStates.SyncAlertServerUpdate) && newState == GTAppStates.SyncEnabled)
		{
			return false;
		}

		// UnderConstruction is refused while a sync is running, so a pause never interrupts an
		// active sync.
		if (newState == GTAppStates.UnderConstruction)
		{
			if (currentStates.Contains(GTAppStates.SyncRunning))
			{
				return false;
			}

			toBeRemoved.Add(GTAppStates.Syncalert);
			toBeRemoved.Add(GTAppStates.SyncDisabled);
			toBeRemoved.Add(GTAppStates.SyncEnabled);
			toBeRemoved.Add(GTAppStates.ManualSync);
			toBeAdded.Add(GTAppStates.SyncPaused);
			return true;
		}

		// The && short-circuits, so the running-flag side effects are queued only when
		// CheckSyncState accepts the state. CheckSyncRunningFlags itself always returns true.
		return CheckSyncState(newState, currentStates, toBeRemoved) &&
		       CheckSyncRunningFlags(newState, toBeAdded, toBeRemoved);
	}

	public bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!MustBeVoted(removeState))
			return true;

		// This case is handled before the SyncMode/Worker check, so leaving UnderConstruction
		// works in any run mode.
		if (removeState == GTAppStates.UnderConstruction)
		{
			toBeRemoved.Add(GTAppStates.SyncPaused);
			toBeAdded.Add(GTAppStates.SyncEnabled);
			return true;
		}

		if (!currentStates.Contains(GTAppStates.SyncMode) && !currentStates.Contains(GTAppStates.Worker))
			return false;

		return CheckRemoveOtherState(removeState, currentStates, toBeRemoved, toBeAdded);
	}

	/// <summary>
	/// Queues SyncEnabled when SyncAlertServerUpdate is removed. It drops SyncRunning only when the
	/// flag being removed is the last of DbIsSyncing, CreoSyncRunning, SystemSyncRunning and
	/// IgnoreSnycFlags. Example: with DbIsSyncing and CreoSyncRunning set, removing DbIsSyncing
	/// keeps SyncRunning, and then removing CreoSyncRunning drops it. It never vetoes.
	/// </summary>
	private static bool CheckRemoveOtherState(GTAppStates removeState, GTAppStatus currentStates,
		ICollection<GTAppStates> toBeRemoved, ICollection<GTAppStates> toBeAdded)
	{
		switch (removeState)
		{
			case GTAppStates.SyncAlertServerUpdate:
				toBeAdded.Add(GTAppStates.SyncEnabled);
				break;

			case GTAppStates.DbIsSyncing:
				if (!currentStates.ContainsOne(GTAppStates.CreoSyncRunning, GTAppStates.SystemSyncRunning,
					    GTAppStates.IgnoreSnycFlags))
					toBeRemoved.Add(GTAppStates.SyncRunning);
				break;

			case GTAppStates.CreoSyncRunning:
				if (!currentStates.ContainsOne(GTAppStates.DbIsSyncing, GTAppStates.SystemSyncRunning,
					    GTAppStates.IgnoreSnycFlags))
					toBeRemoved.Add(GTAppStates.SyncRunning);
				break;

			case GTAppStates.SystemSyncRunning:
				if (!currentStates.ContainsOne(GTAppStates.DbIsSyncing, GTAppStates.CreoSyncRunning,
					    GTAppStates.IgnoreSnycFlags))
					toBeRemoved.Add(GTAppStates.SyncRunning);
				break;

			case GTAppStates.IgnoreSnycFlags:
				if (!currentStates.ContainsOne(GTAppStates.DbIsSyncing, GTAppStates.CreoSyncRunning,
					    GTAppStates.SystemSyncRunning))
					toBeRemoved.Add(GTAppStates.SyncRunning);
				break;
		}

		return true;
	}

	/// <summary>
	/// Each running flag queues SyncRunning and drops InitSync, so the first real sync activity
	/// ends the init phase. InitSync itself has no side effects.
	/// </summary>
	private static bool CheckSyncRunningFlags(GTAppStates newState, ICollection<GTAppStates> toBeAdded,
		ICollection<GTAppStates> toBeRemoved)
	{
		switch (newState)
		{
			case GTAppStates.InitSync:
				break;

			case GTAppStates.SystemSyncRunning:
			case GTAppStates.CreoSyncRunning:
			case GTAppStates.DbIsSyncing:
			case GTAppStates.IgnoreSnycFlags:
				toBeAdded.Add(GTAppStates.SyncRunning);
				toBeRemoved.Add(GTAppStates.InitSync);
				break;
		}

		return true;
	}

	private static bool CheckSyncState(GTAppStates newState, GTAppStatus currentStates,
		ICollection<GTAppStates> toBeRemoved)
	{
		switch (newState)
		{
			// SyncDisabled clears every alert and enabled state, but it is refused while
			// SyncPaused is present.
			case GTAppStates.SyncDisabled:
				if (currentStates.Contains(GTAppStates.SyncPaused))
				{
					return false; // cannot change to sync disabled (another vote will take care of it)
				}

				toBeRemoved.Add(GTAppStates.Syncalert);
				toBeRemoved.Add(GTAppStates.SyncAlertServerUpdate);
				toBeRemoved.Add(GTAppStates.SyncEnabled);
				toBeRemoved.Add(GTAppStates.ManualSync);
				break;

			// Syncalert is refused while sync is paused or disabled. Otherwise it replaces
			// SyncEnabled and ManualSync.
			case GTAppStates.Syncalert:
				if (currentStates.Contains(GTAppStates.SyncPaused) || currentStates.Contains(GTAppStates.SyncDisabled))
				{
					return false; // cannot change to sync alert
				}

				toBeRemoved.Add(GTAppStates.SyncEnabled);
				toBeRemoved.Add(GTAppStates.ManualSync);
				break;

			case GTAppStates.SyncEnabled:
				if (currentStates.Contains(GTAppStates.SyncPaused) ||
				    currentStates.Contains(GTAppStates.SyncAlertServerUpdate) ||
				    currentStates.Contains(GTAppStates.Syncalert))
				{
					return false; // cannot change to sync enabled => stop other voting while these flags are voting
				}

				toBeRemoved.Add(GTAppStates.SyncDisabled);
				break;

			// A running sync is incompatible with SyncDisabled, so SyncDisabled is queued for
			// removal. SyncRunning itself is never refused here.
			case GTAppStates.SyncRunning:
				toBeRemoved.Add(GTAppStates.SyncDisabled);
				break;
		}

		return true;
	}

	private static bool MustBeVoted(GTAppStates state) => state.GetAppStatusVoterAttribute() == "SyncStates";
}
