namespace Shared.AppStatus;

/// <summary>
/// The groups named by the voter attribute of GTAppStates; the states of one group are voted on together.
/// </summary>
public enum GTAppStatusVoterGroup
{
    AppMode,
    Gui,
    RunMode,
    SyncStates,
    DAppFound,
    Restart
}
