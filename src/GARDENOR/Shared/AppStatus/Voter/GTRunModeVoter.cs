/*
 * Handles states whose voter attribute is "RunMode". A run mode can be added only while none of
 * Local, Worker, Network or SyncMode is present, and no RunMode state can ever be removed.
 * Accepting SyncMode also queues SyncEnabled.
 */
using System.Collections.Generic;
using Shared.AppStatus;
using Shared.Enums;
using Shared.Extensions;

namespace GARDENOR.Shared.AppStatus.Voter;

public class GTRunModeVoter : IGTAppStatusVoter
{
	public bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!MustBeVoted(newState))
			return true;

		if (currentStates.ContainsOne(GTAppStates.Local, GTAppStates.Worker, GTAppStates.Network,
			    GTAppStates.SyncMode))
			return false;

		if (newState == GTAppStates.SyncMode)
			toBeAdded.Add(GTAppStates.SyncEnabled);

		return true;
	}

	public bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved) => !MustBeVoted(removeState);

	private static bool MustBeVoted(GTAppStates state) => state.GetAppStatusVoterAttribute() == "RunMode";
}
