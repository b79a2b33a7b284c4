/*
 * Decides whether a state whose voter attribute is "AppMode" may be added or removed, and returns
 * false to veto the change. States with any other attribute pass through untouched. Borrow,
 * Education, FullVersion and FailSafe exclude each other: accepting one of them queues the other
 * three into toBeRemoved. Adding Hotline also sets the shared GTAbstractGlobals.IsHotlineMode
 * flag.
 */
using System.Collections.Generic;
using Shared;
using Shared.AppStatus;
using Shared.Enums;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.AppStatus.Voter;

public class GTAppModeVoter : IGTAppStatusVoter
{
	public bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved)
	{
		// Debug, Init, CreoDebug and CloudLicense are accepted without further checks, even though
		// they may carry the AppMode attribute.
		if (!MustBeVoted(newState) || newState is GTAppStates.Debug or GTAppStates.Init or GTAppStates.CreoDebug
			or GTAppStates.CloudLicense)
		{
			return true;
		}

		// Starter is always refused here. FolderStructureStarter is refused only while Starter or
		// Admin is already present, and is accepted otherwise.
		if (newState == GTAppStates.Starter || (newState == GTAppStates.FolderStructureStarter &&
		                                        (currentStates.Contains(GTAppStates.Starter) ||
		                                         currentStates.Contains(GTAppStates.Admin))))
		{
			return false;
		}

		if (newState == GTAppStates.Hotline)
		{
			// The Hotline check comes before the Borrow check, so Hotline is accepted and the
			// global flag is set even while Borrow is active.
			GTAbstractGlobals.IsHotlineMode = true;
			return true;
		}

		if (newState == GTAppStates.FolderStructureStarter)
		{
			return true;
		}

		// While Borrow is current, every AppMode state not handled above is refused, including
		// Borrow itself.
		if (currentStates.Contains(GTAppStates.Borrow))
		{
			return false;
		}

		if (newState != GTAppStates.Education && newState != GTAppStates.FullVersion &&
		    newState != GTAppStates.FailSafe && newState != GTAppStates.Borrow)
		{
			return true;
		}

		// Example: with FailSafe current, Education is refused, but FullVersion is accepted and
		// queues FailSafe for removal.
		if (currentStates.Contains(GTAppStates.FailSafe) && newState == GTAppStates.Education)
		{
			return false;
		}

		switch (newState)
		{
			case GTAppStates.Borrow:
				toBeRemoved.Add(GTAppStates.FullVersion);
				toBeRemoved.Add(GTAppStates.FailSafe);
				toBeRemoved.Add(GTAppStates.Education);
				break;

			case GTAppStates.Education:
				toBeRemoved.Add(GTAppStates.FullVersion);
				toBeRemoved.Add(GTAppStates.FailSafe);
				// Education and FullVersion send this message with -1. FailSafe and Borrow send
				// none.
				GTMessenger.Send(new GTFailSafeStartsLeftMessage(-1));
				break;

			case GTAppStates.FullVersion:
				toBeRemoved.Add(GTAppStates.Education);
				toBeRemoved.Add(GTAppStates.FailSafe);
				GTMessenger.Send(new GTFailSafeStartsLeftMessage(-1));
				break;

			case GTAppStates.FailSafe:
				toBeRemoved.Add(GTAppStates.Education);
				toBeRemoved.Add(GTAppStates.FullVersion);
				break;
		}

		return true;
	}

	/// <summary>
	/// The listed states can always be removed. Any other AppMode state can never be removed, and
	/// states with other attributes are accepted.
	/// </summary>
	public bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
		List<GTAppStates> toBeRemoved) => removeState switch
	{
		GTAppStates.Hotline or GTAppStates.ChangeUnit or GTAppStates.Validation or GTAppStates.InstallSyncRunning or
			GTAppStates.LicTimeout or GTAppStates.CreoDebug => true,
		_ => !MustBeVoted(removeState)
	};

	private static bool MustBeVoted(GTAppStates state) => state.GetAppStatusVoterAttribute() == "AppMode";
}
