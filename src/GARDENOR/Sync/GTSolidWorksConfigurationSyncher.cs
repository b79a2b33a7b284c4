/*
 * Mirrors solid_works/configuration from the worker's source to its destination and is also an
 * IGTProjectSyncher. It is gated by the SolidWorks base and runs only with gardenor_forceSyncAll
 * or a registered SolidWorks definition.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTSolidWorksConfigurationSyncher<Sh, Th> : GTAbstractSolidWorksSyncher<Sh, Th>, IGTProjectSyncher
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("solid_works", "configuration");
    public GTSolidWorksConfigurationSyncher() : base("SolidWorks Configuration Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        // Example: Source S and Destination D give S/solid_works/configuration and
        // D/solid_works/configuration.
        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // Source and Destination are overwritten on the worker's handlers before FindDifferences,
        // and they keep the subfolder paths afterwards.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
