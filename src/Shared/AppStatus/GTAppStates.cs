/*
 * Lists the application's states; each member except DoNotSend carries a GTString text and a
 * GTAppStatusVoter attribute naming one GTAppStatusVoterGroup member: AppMode, Gui, RunMode,
 * SyncStates, DAppFound or Restart. Members of one group are spread across the enum, so group
 * membership is read from the attribute, not from position. Numeric values are implicit and follow
 * declaration order, so inserting a member renumbers every member after it.
 */
using Shared.Enums.Attributes;

namespace Shared.AppStatus;

public enum GTAppStates
{
    /// <summary>
    /// nameof turns the group member into its name string at compile time, so renaming a
    /// GTAppStatusVoterGroup member breaks the build here instead of leaving a stale string.
    /// </summary>
    [GTString("Admin")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Admin,

    [GTString("Starter")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Starter,

    /// <summary>
    /// Gui and NoGui are the only two members of the Gui group.
    /// </summary>
    [GTString("Gui")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.Gui))]
    Gui,

    [GTString("NoGui")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.Gui))]
    NoGui,

    /// <summary>
    /// Local, Network, SyncMode and Worker are the four members of the RunMode group.
    /// </summary>
    [GTString("Local")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.RunMode))]
    Local,

    [GTString("Network")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.RunMode))]
    Network,

    [GTString("SyncMode")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.RunMode))]
    SyncMode,

    [GTString("Worker")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.RunMode))]
    Worker,

    /// <summary>
    /// SyncStates is the largest group, with 21 members: this run plus the per-app SyncRunning
    /// flags and ProjectSyncerOnly further down.
    /// </summary>
    [GTString("SyncEnabled")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncEnabled,

    [GTString("SyncDisabled")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncDisabled,

    [GTString("Syncalert")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    Syncalert,

    [GTString("SyncAlertServerUpdate")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncAlertServerUpdate,

    [GTString("SyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncRunning,

    [GTString("NeedsRestart")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    NeedsRestart,

    [GTString("InitSync")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    InitSync,

    [GTString("DbIsSyncing")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    DbIsSyncing,

    [GTString("CreoSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    CreoSyncRunning,

    [GTString("SystemSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SystemSyncRunning,

    [GTString("IgnoreSnycFlags")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    IgnoreSnycFlags,

    [GTString("UnderConstruction")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    UnderConstruction,

    [GTString("SyncPaused")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncPaused,

    [GTString("ManualSync")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    ManualSync,

    [GTString("SyncServerNotReachable")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SyncServerNotReachable,

    /// <summary>
    /// The DAppFound group holds the Found members here and, later, SolidWorksFound, InventorFound,
    /// ModelingFound and DraftingFound.
    /// </summary>
    [GTString("XtopFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    XtopFound,

    [GTString("MathcadFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    MathcadFound,

    [GTString("KeyshotFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    KeyshotFound,

    /// <summary>
    /// One of only two members whose GTString text differs from the member name ("KeyVRFound"
    /// versus KeyVrFound), so text lookups must use the attribute value, not ToString().
    /// </summary>
    [GTString("KeyVRFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    KeyVrFound,

    [GTString("IllustrateFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    IllustrateFound,

    [GTString("GeomoagicFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    GeomoagicFound,

    [GTString("SchematicsFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    SchematicsFound,

    [GTString("CreoViewFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    CreoViewFound,

    [GTString("AutoCadFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    AutoCadFound,

    [GTString("InstallFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    InstallFound,

    [GTString("AutoCadSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    AutoCadSyncRunning,

    /// <summary>
    /// Unlike the other SyncRunning members, InstallSyncRunning belongs to the AppMode group rather
    /// than SyncStates.
    /// </summary>
    [GTString("InstallSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    InstallSyncRunning,

    [GTString("SolidWorksFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    SolidWorksFound,

    [GTString("SolidWorksSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    SolidWorksSyncRunning,

    [GTString("InventorFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    InventorFound,

    [GTString("InventorSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    InventorSyncRunning,

    /// <summary>
    /// The second member whose text differs from its name ("START_MINIMIZED"), and the only member
    /// of the Restart group.
    /// </summary>
    [GTString("START_MINIMIZED")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.Restart))]
    StartMinimized,

    [GTString("ModelingFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    ModelingFound,

    [GTString("DraftingFound")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.DAppFound))]
    DraftingFound,

    [GTString("ModelingSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    ModelingSyncRunning,

    [GTString("DraftingSyncRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    DraftingSyncRunning,

    [GTString("ProjectSyncerOnly")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.SyncStates))]
    ProjectSyncerOnly,

    [GTString("Education")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Education,

    [GTString("FullVersion")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    FullVersion,

    [GTString("FailSafe")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    FailSafe,

    [GTString("Borrow")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Borrow,

    [GTString("Debug")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Debug,

    [GTString("Init")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Init,

    [GTString("DbMigrationRunning")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    DbMigrationRunning,

    [GTString("UpdateFailed")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    UpdateFailed,

    /// <summary>
    /// The only member with neither attribute, so code reading GTString or the voter group from a
    /// value gets nothing for this one.
    /// </summary>
    DoNotSend,

    [GTString("LicTimeout")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    LicTimeout,

    [GTString("Hotline")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Hotline,

    [GTString("CreoDebug")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    CreoDebug,

    [GTString("ChangeUnit")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    ChangeUnit,

    [GTString("Validation")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    Validation,

    [GTString("AdminReadOnly")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    AdminReadOnly,

    [GTString("CloudLicense")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    CloudLicense,

    /// <summary>
    /// Last member; a member added after it takes the next implicit value without renumbering the
    /// others.
    /// </summary>
    [GTString("FolderStructureStarter")][GTAppStatusVoter(nameof(GTAppStatusVoterGroup.AppMode))]
    FolderStructureStarter
}
