using GARDENOR.Shared.Core;
using GARDENOR.Shared.Sync;
using PostSharp.Patterns.Contracts;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Sync;

/// <summary>
/// Syncs the userdata subfolder named by the current user's alias from the database.
/// </summary>
internal class GTPersonalUserDataSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  private const string FolderToWatch = "userdata";
  private readonly string _subfolder;

  public GTPersonalUserDataSyncher() : base("Personal Userdata Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
    // If the user or alias is missing, the subfolder is empty and CheckFilesToCopy does nothing.
    _subfolder = SutDbContext.Db.GetUserByName(GTAppUtil.GetUserName())?.TxtSutAlias ?? string.Empty;
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;
    // Nothing is copied or deleted when there is no alias or the share lacks the folder.
    if (_subfolder.IsEmpty() || !GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(worker.SourceFileHandler.Source, FolderToWatch, _subfolder))) {
      return;
    }

    var sourceFolder = GTFileUtil.PathCombine(worker.SourceFileHandler.Source, FolderToWatch, _subfolder);
    var destinationFolder = GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, FolderToWatch, _subfolder);
    SearchExplicitFolderRecursive(sourceFolder, destinationFolder);
    worker.DestinationFileHandler.Destination = destinationFolder;
    worker.SourceFileHandler.Source = sourceFolder;
    FindDifferences(true);
  }

  protected override void CheckRequirements() {
    base.CheckRequirements();
    // With an empty alias this checks the userdata folder itself.
    Disabled |= !GTFileUtil.DirectoryExists(GTFileUtil.PathCombine(SyncWorker.SourceFileHandler.Source, FolderToWatch, _subfolder));
  }
}
