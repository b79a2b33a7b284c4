/*
 * Syncs only the files in the source and destination roots themselves, using SearchExplicitFolder
 * rather than its recursive variant, and compares them with the root folder included.
 */
using GARDENOR.Shared.Sync;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTRootFolderSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  public GTRootFolderSyncher() : base("Root Folder Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;
    var sourceFolder = GTFileUtil.PathCombine(worker.SourceFileHandler.Source);
    var destinationFolder = GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination);
    SearchExplicitFolder(sourceFolder, destinationFolder);
    worker.DestinationFileHandler.Destination = destinationFolder;
    worker.SourceFileHandler.Source = sourceFolder;
    FindDifferences(true);
  }
}
