/*
 * Mirrors inventor/configuration from the worker's source to its destination and also implements
 * IGTProjectSyncher. It only runs when the Inventor base's gate passes: gardenor_forceSyncAll, or
 * a registered Inventor definition.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTInventorConfigurationSyncher<Sh, Th> : GTAbstractInventorSyncher<Sh, Th>, IGTProjectSyncher
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("inventor", "configuration");
    public GTInventorConfigurationSyncher() : base("Inventor Configuration Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        // Example: with Source S and Destination D, the roots become S/inventor/configuration and
        // D/inventor/configuration.
        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // Both roots are replaced on the shared handlers before FindDifferences is called, and
        // they keep these values afterwards.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
