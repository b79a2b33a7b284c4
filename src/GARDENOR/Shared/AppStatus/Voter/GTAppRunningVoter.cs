/*
 * Never vetoes a change. It acts only while SyncMode or Worker is current, and only on XtopFound.
 * Adding XtopFound swaps SyncEnabled for Syncalert. Removing it swaps them back, unless sync is
 * disabled or paused.
 */
using System.Collections.Generic;
using Shared.AppStatus;

namespace GARDENOR.Shared.AppStatus.Voter;

public class GTAppRunningVoter : IGTAppStatusVoter
{
	public bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!currentStates.Contains(GTAppStates.SyncMode) && !currentStates.Contains(GTAppStates.Worker))
			return true;

		if (newState != GTAppStates.XtopFound)
			return true;

		// Syncalert is queued only when sync is neither disabled nor paused, but SyncEnabled is
		// removed in every case.
		if (!currentStates.Contains(GTAppStates.SyncDisabled) && !currentStates.Contains(GTAppStates.SyncPaused))
		{
			toBeAdded.Add(GTAppStates.Syncalert);
		}

		toBeRemoved.Add(GTAppStates.SyncEnabled);
		return true;
	}

	public bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!currentStates.Contains(GTAppStates.SyncMode) && !currentStates.Contains(GTAppStates.Worker))
			return true;

		// With SyncDisabled present, removing XtopFound changes nothing, so SyncEnabled is not
		// restored.
		if (currentStates.Contains(GTAppStates.SyncDisabled) && removeState == GTAppStates.XtopFound)
			return true;

		// SyncPaused likewise blocks the restore. Any state other than XtopFound is accepted with
		// no side effects.
		if (removeState != GTAppStates.XtopFound || currentStates.Contains(GTAppStates.SyncPaused))
			return true;

		toBeRemoved.Add(GTAppStates.Syncalert);
		toBeAdded.Add(GTAppStates.SyncEnabled);
		return true;
	}
}
