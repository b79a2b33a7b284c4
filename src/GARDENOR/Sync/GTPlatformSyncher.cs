/*
 * Syncs the remaining platform folders after waiting up to a second for the database sync. It
 * scans source and destination while excluding the folders named by GTApplicationFolders constants
 * and a fixed list. It then prunes configuration\database, elements_direct and parametric content
 * from the source directories and files and from the destination directories. Any exception in
 * this scanning or pruning is only logged at debug level, and FindDifferences still runs on the
 * queues as they stand.
 */
using System.Collections.Concurrent;
using GARDENOR.Shared.Sync;
using Shared.Const;
using Shared.Extensions;
using Shared.Sync;
using Shared.Util;

namespace GARDENOR.Sync;

internal class GTPlatformSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  public GTPlatformSyncher() : base("Platform Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
  }

  protected override void CheckFilesToCopy() {
    var worker = SyncWorker;

    //Wait 1 Second until db is syncing is finished. If not check directories cause db means sut version folder is empty
    for (var syncCounter = 0; AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.DbIsSyncing) && syncCounter < 100;
         syncCounter++) {
      Thread.Sleep(10);
    }

    try {
      // Reads the value of every public const field of GTApplicationFolders, including inherited
      // ones. IsLiteral without IsInitOnly selects const fields and skips static readonly ones.
      var client = typeof(GTApplicationFolders).GetFields(System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.Public |
          System.Reflection.BindingFlags.Static)
        .Where(fi => fi is { IsLiteral: true, IsInitOnly: false })
        .Select(x => x.GetRawConstantValue()!.ToString()!).ToList();
      client.AddRange(new List<string> {"parametric", "elements_direct", "userdata", "software", "datalib"});
      var excludeFolders = client.ToList();
      SearchFoldersRecursiveWithExcludeList(excludeFolders, false);
      // Kept directories and their files are gathered into fresh queues, which then replace the
      // source handler's queues as a whole.
      var serverFilesTmp = new ConcurrentQueue<GTFileInfo>();
      var serverDirectoriesTmp = new ConcurrentQueue<string>();

      //Remove files from stream values which should't be considered
      foreach (var serverDirectory in worker.SourceFileHandler.Directories.Where(
                                                                                  serverDirectory =>
                                                                                    !serverDirectory.Equals(GTFileUtil.PathCombine(worker.SourceFileHandler.Source,"configuration", "database"), StringComparison.InvariantCultureIgnoreCase))
                                                                                .Where(serverDirectory =>
                                                                                         !serverDirectory.StartsWith(GTFileUtil.PathCombine(worker.SourceFileHandler.Source,"configuration", "database") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
                                                                                .Where(serverDirectory =>
                                                                                         !serverDirectory.StartsWith(GTFileUtil.PathCombine(worker.SourceFileHandler.Source, "elements_direct") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
                                                                                .Where(serverDirectory =>
                                                                                         !serverDirectory.StartsWith(GTFileUtil.PathCombine(worker.SourceFileHandler.Source, "parametric") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))) {
        // Only directories that passed the filter reach this point. configuration\database is
        // skipped both as itself and with everything beneath it. Under elements_direct and
        // parametric only subfolders are skipped, because those checks need a trailing separator
        // after the folder name.
        serverDirectoriesTmp.Enqueue(serverDirectory);
        // Only files lying directly in this kept directory are added.
        serverFilesTmp.AddRange(worker.SourceFileHandler.Files.Where(x => !x.FullName.IsEmpty() && string.Equals(Path.GetDirectoryName(x.FullName), serverDirectory, StringComparison.OrdinalIgnoreCase)));
      }

      // Files whose folder was filtered out, or was never listed in Directories, are not carried
      // over and drop out of the comparison.
      worker.SourceFileHandler.Files = serverFilesTmp;
      worker.SourceFileHandler.Directories = serverDirectoriesTmp;

      //Remove files from playground values which should't be considered
      var filteredClientQueue =
        worker.DestinationFileHandler.Directories.Where(
                                                         clientDirectory =>
                                                           !clientDirectory.Equals(GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, "configuration", "database"), StringComparison.InvariantCultureIgnoreCase))
          .Where(clientDirectory =>
                   !clientDirectory.StartsWith(GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, "configuration", "database") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
          .Where(clientDirectory =>
                   !clientDirectory.StartsWith(GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, "elements_direct") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase))
          .Where(clientDirectory =>
                   !(clientDirectory + Path.DirectorySeparatorChar).StartsWith(GTFileUtil.PathCombine(worker.DestinationFileHandler.Destination, "parametric") + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase)).ToList();
      // On this side the parametric check appends a separator to the directory itself, so the
      // parametric folder is dropped as well as its subfolders. The destination file queue is not
      // filtered here.
      worker.DestinationFileHandler.Directories = filteredClientQueue;
    }
    catch (Exception exception) {
      Logger.Debug(exception);
    }

    FindDifferences();
  }
}
