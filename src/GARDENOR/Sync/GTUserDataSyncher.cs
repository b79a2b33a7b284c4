/*
 * Mirrors the userdata folder named after the login name returned by GTAppUtil.GetUserName. When
 * that source folder is missing, an existing destination copy is deleted. Otherwise the tree is
 * searched, both roots are narrowed to it, and FindDifferences compares them with the root folder
 * included.
 */
using GARDENOR.Shared.Sync;
using PostSharp.Patterns.Contracts;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTUserDataSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  private const string FolderToWatch = "userdata";
  private readonly string _subfolder;
  public GTUserDataSyncher() : base("Userdata Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
    _subfolder = GTAppUtil.GetUserName();
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;
    var destinationFolder = GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, FolderToWatch, _subfolder);
    var sourceFolder = GTFileUtil.PathCombine(worker.SourceFileHandler.Source, FolderToWatch, _subfolder);
    if (!GTFileUtil.DirectoryExists(sourceFolder)) {
      // Deletion is attempted only when the destination folder exists, and no differences are
      // computed in either case.
      if (GTFileUtil.DirectoryExists(destinationFolder)) {
        GTFileUtil.DeleteFolder(destinationFolder, true);
      }

      return;
    }

    SearchExplicitFolderRecursive(sourceFolder, destinationFolder);
    worker.DestinationFileHandler.Destination = destinationFolder;
    worker.SourceFileHandler.Source = sourceFolder;
    FindDifferences(true);
  }
}
