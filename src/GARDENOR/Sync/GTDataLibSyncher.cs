/*
 * Syncs the datalib folder that sits beside the source and destination roots, not inside them; for
 * example, a source of X\app gives X\datalib. CheckRequirements turns the syncher off when that
 * source folder is missing or when building its path throws.
 */
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTDataLibSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  private const string FolderToWatch = "datalib";

  public GTDataLibSyncher() : base("DataLib", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;
    var sourceFolder = GTFileUtil.PathCombine(Directory.GetParent(worker.SourceFileHandler.Source)!.FullName, FolderToWatch);
    var destinationFolder =
      GTFileUtil.PathCombine(Directory.GetParent(worker.DestinationFileHandler.Destination)!.FullName, FolderToWatch);
    SearchExplicitFolderRecursive(sourceFolder, destinationFolder);
    worker.DestinationFileHandler.Destination = destinationFolder;
    worker.SourceFileHandler.Source = sourceFolder;
    FindDifferences(true);
  }

  /// <summary>
  /// Disabled is OR-ed so a disable set by the base check stays in place. Any exception, including
  /// one from resolving the parent folder, is logged and also disables the syncher.
  /// </summary>
  protected override void CheckRequirements() {
    try {
      base.CheckRequirements();
      Disabled |= !GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(Directory.GetParent(SyncWorker.SourceFileHandler.Source)!.FullName, FolderToWatch));
    } catch (Exception exc) {
      Logger.Debug(exc);
      Logger.Info("Logger disabled cause of {0}", exc.Message);
      Disabled = true;
    }
  }
}
