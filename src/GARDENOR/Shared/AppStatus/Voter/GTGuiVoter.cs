/*
 * Handles states whose voter attribute is "Gui". Adding Gui queues NoGui for removal, and any
 * other Gui-voted state is refused while Gui is present. Removing NoGui queues Gui. Every other
 * Gui-voted removal is refused, so Gui itself can never be removed directly.
 */
using System.Collections.Generic;
using Shared.AppStatus;
using Shared.Enums;

namespace GARDENOR.Shared.AppStatus.Voter;

public class GTGuiVoter : IGTAppStatusVoter
{
	public bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!MustBeVoted(newState))
		{
			return true;
		}

		switch (newState)
		{
			case GTAppStates.Gui:
				toBeRemoved.Add(GTAppStates.NoGui);
				break;

			default:
				// Other Gui-voted states, such as NoGui, are accepted only while Gui is absent.
				if (currentStates.Contains(GTAppStates.Gui))
				{
					return false;
				}

				break;
		}

		return true;
	}

	public bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		if (!MustBeVoted(removeState))
		{
			return true;
		}

		switch (removeState)
		{
			case GTAppStates.NoGui:
				toBeAdded.Add(GTAppStates.Gui);
				break;

			default:
				return false;
		}

		return true;
	}

	private static bool MustBeVoted(GTAppStates state) => state.GetAppStatusVoterAttribute() == "Gui";
}
