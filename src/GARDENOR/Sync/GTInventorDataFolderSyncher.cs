/*
 * Limits a sync to inventor/data, narrowing the worker's handler roots to that folder before
 * comparing. The Inventor base keeps it disabled without gardenor_forceSyncAll or a registered
 * Inventor definition.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTInventorDataFolderSyncher<Sh, Th> : GTAbstractInventorSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("inventor", "data");
    public GTInventorDataFolderSyncher() : base("Inventor Data Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // No inventor/data under the source means no search, no comparison and unchanged roots.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        // The search is given the explicit paths directly, so it runs before the handlers' Source
        // and Destination are rewritten.
        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
