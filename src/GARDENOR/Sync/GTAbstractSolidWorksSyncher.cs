using Shared.AppStatus;
using GARDENOR.Core;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

public abstract class GTAbstractSolidWorksSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler
{
    protected GTAbstractSolidWorksSyncher(string name, GTAppStates syncRunningFlag = GTAppStates.SystemSyncRunning): base(name, syncRunningFlag)
    {
    }

    protected override void CheckRequirements()
    {
        base.CheckRequirements();
        // Enabled only by gardenor_forceSyncAll or a registered SolidWorks definition. The OR
        // keeps any disable already set by the base check.
        Disabled |= !AppContext.CmdArgs.ContainsKey("gardenor_forceSyncAll") && !GTAppDefinitionRegistry.GetRegistry().Contains(typeof(IGTSolidWorksDefinition));
    }
}
