using Shared.AppStatus;
using GARDENOR.Core;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

public abstract class GTAbstractInventorSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler
{
    protected GTAbstractInventorSyncher(string name, GTAppStates syncRunningFlag = GTAppStates.SystemSyncRunning): base(name, syncRunningFlag)
    {
    }

    protected override void CheckRequirements()
    {
        base.CheckRequirements();
        // The syncher stays off unless gardenor_forceSyncAll is given or an Inventor definition is
        // registered. Because of the OR, a disable from the base check always wins.
        Disabled |= !AppContext.CmdArgs.ContainsKey("gardenor_forceSyncAll") && !GTAppDefinitionRegistry.GetRegistry().Contains(typeof(IGTInventorDefinition));
    }
}
