/*
 * Syncs the inventor/apps subtree from the worker's source to the matching path under its
 * destination. The Inventor base disables it unless gardenor_forceSyncAll is given or an Inventor
 * definition is registered.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTInventorAppsFolderSyncher<Sh, Th> : GTAbstractInventorSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("inventor", "apps");
    public GTInventorAppsFolderSyncher() : base("Inventor Apps Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // A missing inventor/apps folder under the source ends the call early, with the handler
        // roots untouched.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // The handlers' roots are narrowed in place and stay that way after return.
        // FindDifferences runs only once both are set.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
