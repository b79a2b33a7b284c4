/*
 * Freestyle base that only forwards the name and running flag. It has no CheckRequirements
 * override, so unlike the Ced, Inventor and SolidWorks bases it adds no definition or switch gate.
 */
using Shared.AppStatus;
using GARDENOR.Core;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

public abstract class GTAbstractFreestyleSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler
{
    protected GTAbstractFreestyleSyncher(string name, GTAppStates syncRunningFlag = GTAppStates.SystemSyncRunning): base(name, syncRunningFlag)
    {
    }
}
