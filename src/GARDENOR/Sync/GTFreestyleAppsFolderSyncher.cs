/*
 * Syncs the application/apps subtree from the worker's source to the same relative path under its
 * destination. Its Freestyle base adds no definition check, so only the generic base's requirement
 * check decides whether it is disabled.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTFreestyleAppsFolderSyncher<Sh, Th> : GTAbstractFreestyleSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("application", "apps");
    public GTFreestyleAppsFolderSyncher() : base("Freestyle Apps Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // With no application/apps under the source, nothing is searched or compared and the
        // handler roots are left alone.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // From here on, the worker's handlers keep the subfolder as their roots. FindDifferences
        // is called only after both are set.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
