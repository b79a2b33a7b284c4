/*
 * Mirrors the elements_direct/configuration subtree from the worker's source to the matching path
 * under its destination. It also implements IGTProjectSyncher, and it is gated by the Ced base on
 * gardenor_forceSyncAll or a registered CoCreate definition.
 */
using NLog;
using Shared.AppStatus;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTCedConfigurationSyncher<Sh, Th> : GTAbstractCedSyncher<Sh, Th>, IGTProjectSyncher
    where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    private readonly string _folderToWatch = GTFileUtil.PathCombine("elements_direct", "configuration");
    public GTCedConfigurationSyncher() : base("Ced Configuration Syncher", GTAppStates.SystemSyncRunning)
    {

    }

    protected override void CheckFilesToCopy()
    {
        if (!GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch))) return;

        // Example: with Source S and Destination D, the roots become
        // S/elements_direct/configuration and D/elements_direct/configuration.
        var explicitSource = GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, _folderToWatch);
        var explicitDestination = GTFileUtil.PathCombine(SyncWorker.DestinationFileHandler.Destination, _folderToWatch);

        SearchExplicitFolderRecursive(explicitSource, explicitDestination);

        // Both handler roots are replaced before FindDifferences is called, and they keep the
        // subfolder paths afterwards.
        SyncWorker.DestinationFileHandler.Destination = explicitDestination;
        SyncWorker.SourceFileHandler.Source = explicitSource;

        FindDifferences();
    }

}
