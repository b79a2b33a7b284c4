/*
 * Restricts syncing to the application/data subtree, then narrows the shared handlers to it and
 * compares. Being a Freestyle syncher, it has no extra enabling condition beyond the generic
 * base's check.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTFreestyleDataFolderSyncher<Sh, Th> : GTAbstractFreestyleSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("application", "data");
    public GTFreestyleDataFolderSyncher() : base("Freestyle Data Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // If the source has no application/data folder, the method returns with no search, no
        // comparison and no change to the roots.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        // The recursive search uses the explicit subfolder paths while the handlers still hold
        // their original roots.
        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
