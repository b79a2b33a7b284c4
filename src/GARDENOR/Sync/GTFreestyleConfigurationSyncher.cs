/*
 * Mirrors application/configuration from the worker's source to its destination and is
 * additionally an IGTProjectSyncher. Its Freestyle base adds no definition or switch check, so
 * enabling rests on the generic base alone.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTFreestyleConfigurationSyncher<Sh, Th> : GTAbstractFreestyleSyncher<Sh, Th>, IGTProjectSyncher
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("application", "configuration");
    public GTFreestyleConfigurationSyncher() : base("Freestyle Configuration Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        // Example: Source S and Destination D give S/application/configuration and
        // D/application/configuration.
        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // Source and Destination are overwritten on the shared handlers, not copied.
        // FindDifferences follows only after both are narrowed.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
