using Shared.AppStatus;
using GARDENOR.Core;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

public abstract class GTAbstractCedSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler
{
    protected GTAbstractCedSyncher(string name, GTAppStates syncRunningFlag = GTAppStates.SystemSyncRunning): base(name, syncRunningFlag)
    {
    }

    protected override void CheckRequirements()
    {
        base.CheckRequirements();
        // Disabled is only ever OR-ed here, so a syncher already turned off by the base check
        // stays off. It turns on only with the gardenor_forceSyncAll switch or a registered
        // CoCreate definition.
        Disabled |= !AppContext.CmdArgs.ContainsKey("gardenor_forceSyncAll") && !GTAppDefinitionRegistry.GetRegistry().Contains(typeof(IGTCoCreateDefinition));
    }
}
