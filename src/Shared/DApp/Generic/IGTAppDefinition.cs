/*
 * Describes an app definition: name, version and release as text and as comparable longs, bound
 * checks, error state, its auto group and its sync-running GTAppStates flag.
 */
using System.Collections.Generic;
using Shared.AppStatus;

namespace Shared.DApp.Generic;

public interface IGTAppDefinition
{
    IEnumerable<IGTAppDefinition> FindAll();
    GTProjectGroup GetAutoGroup();
    long GetComparableRelease();
    long GetComparableVersion();
    string GetName();
    string GetRelease();
    GTAppStates GetSyncRunningFlag();
    string GetVersion();
    bool HasErrors();
    bool IsHigherThan(string lowest);
    bool IsLowerThan(string highest);
}
