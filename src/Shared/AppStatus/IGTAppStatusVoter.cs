/*
 * Voters get a state to add or remove, the current status and the pending add and remove lists,
 * and return a bool vote.
 */
using System.Collections.Generic;

namespace Shared.AppStatus;

internal interface IGTAppStatusVoter
{
    bool VoteAdd(GTAppStates newState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
        List<GTAppStates> toBeRemoved);

    bool VoteRemove(GTAppStates removeState, GTAppStatus currentStates, List<GTAppStates> toBeAdded,
        List<GTAppStates> toBeRemoved);
}
