/*
 * Mirrors the userdata\allusers folder from the source root to the destination root. When the
 * source folder is missing it deletes the destination copy; otherwise it scans the tree, narrows
 * both worker roots to that folder and lets FindDifferences compare them.
 */
using GARDENOR.Shared.Sync;
using Shared.Const;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTAllUserDataSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  private const string FolderToWatch = "userdata";
  private const string Subfolder = "allusers";

  public GTAllUserDataSyncher() : base("AllUserdata Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;
    var sourceFolder = GTFileUtil.PathCombine(worker.SourceFileHandler.Source, FolderToWatch, Subfolder);
    var destinationFolder = GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, FolderToWatch, Subfolder);
    // With no source folder there is nothing to compare, so the destination copy is removed and no
    // differences are computed.
    if (!GTFileUtil.DirectoryExists(sourceFolder)) {
      GTFileUtil.DeleteFolder(destinationFolder);
      return;
    }

    SearchExplicitFolderRecursive(sourceFolder, destinationFolder);
    // Pointing both roots at the subfolder makes FindDifferences, called with the root folder
    // included, compare relative to userdata\allusers instead of the whole tree.
    worker.DestinationFileHandler.Destination = destinationFolder;
    worker.SourceFileHandler.Source = sourceFolder;
    FindDifferences(true);
  }
}
