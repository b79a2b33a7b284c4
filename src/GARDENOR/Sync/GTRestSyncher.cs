/*
 * Syncs every top-level folder not handled by the other synchers. The exclude list holds the
 * GTApplicationFolders const values plus userdata, software, datalib, configuration, _Information
 * and _Images, and the search is called with true, then differences are computed with default
 * flags.
 */
using Shared.Const;
using Shared.Extensions;
using Shared.Sync;

namespace GARDENOR.Sync;

internal class GTRestSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  public GTRestSyncher() : base("Rest Syncher", global::Shared.AppStatus.GTAppStates.SystemSyncRunning) {
  }

  protected override void CheckFilesToCopy() {
    var client = typeof(GTApplicationFolders).GetFields(System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.Public |
        System.Reflection.BindingFlags.Static)
      .Where(fi => fi is { IsLiteral: true, IsInitOnly: false })
      .Select(x => x.GetRawConstantValue()!.ToString()!).ToList();
    client.AddRange(new List<string> {"userdata", "software", "datalib", "configuration", "_Information", "_Images"});
    SearchFoldersRecursiveWithExcludeList(client, true);
    FindDifferences();
  }
}
