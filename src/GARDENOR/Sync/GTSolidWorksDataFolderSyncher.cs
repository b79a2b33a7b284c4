/*
 * Restricts syncing to the solid_works/data subtree, then narrows the shared handler roots to it
 * and compares. The SolidWorks base leaves it disabled without gardenor_forceSyncAll or a
 * registered SolidWorks definition.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTSolidWorksDataFolderSyncher<Sh, Th> : GTAbstractSolidWorksSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("solid_works", "data");
    public GTSolidWorksDataFolderSyncher() : base("SolidWorks Data Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // Without solid_works/data under the source, the method returns and nothing is searched,
        // compared or changed.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        // The search works on the explicit paths while the handlers still hold the original roots.
        // Those roots are narrowed just after it returns.
        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
