/*
 * Limits a sync to the elements_direct/data subtree, narrowing the shared handler roots to it
 * before comparing. It inherits the Ced gate, so it runs only with gardenor_forceSyncAll or a
 * CoCreate definition registered.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTCedDataFolderSyncher<Sh, Th> : GTAbstractCedSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("elements_direct", "data");
    public GTCedDataFolderSyncher() : base("Ced Data Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // A source without this subfolder ends the call early, leaving Source and Destination
        // unchanged.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        // The search receives the explicit paths as arguments while the handlers still hold the
        // original roots. Those roots are only rewritten after it returns.
        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
