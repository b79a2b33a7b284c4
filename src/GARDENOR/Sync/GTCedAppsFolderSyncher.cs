/*
 * Syncs only the elements_direct/apps subtree of the worker's source into the same relative path
 * under its destination. Through its Ced base, it is disabled unless gardenor_forceSyncAll is
 * given or a CoCreate definition is registered.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTCedAppsFolderSyncher<Sh, Th> : GTAbstractCedSyncher<Sh, Th>
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("elements_direct", "apps");
    public GTCedAppsFolderSyncher() : base("Ced Apps Folder Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        // If the source subfolder is missing, the method returns before touching the handlers, so
        // their roots stay as they were.
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // The narrowed roots are written back to the worker's shared handlers and remain there
        // after return. FindDifferences runs only once both point at the subfolder.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
