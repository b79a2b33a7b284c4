/*
 * Syncs solid_works/apps from the worker's source to the same relative path under its destination.
 * The SolidWorks base disables it unless gardenor_forceSyncAll is present or a SolidWorks
 * definition is registered.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;
using GARDENOR.Sync;

namespace GARDENOR.Sync;

internal class GTSolidWorksAppsFolderSyncher<Sh, Th> : GTAbstractSolidWorksSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("solid_works", "apps");
    public GTSolidWorksAppsFolderSyncher() : base("SolidWorks Apps Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // The method returns early when the source lacks solid_works/apps, leaving the handler
        // roots unchanged.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // These assignments change the shared handlers in place, and the narrowed roots persist
        // after return. FindDifferences is called only after both are set.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
