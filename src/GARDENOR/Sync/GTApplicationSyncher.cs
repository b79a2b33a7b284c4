using System.Collections.Concurrent;
using GARDENOR.Shared.Sync;
using GARDENOR.Shared.Messages;
using PostSharp.Patterns.Contracts;
using Shared.AppStatus;
using Shared.Const;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Util;
using AppStatus = Shared.AppStatus;

namespace GARDENOR.Sync;

/// <summary>
/// Syncs the application binaries and database backups, and decides whether a first install or a
/// version change needs a restart.
/// </summary>
internal class GTApplicationSyncher<Sh, Th> : GTGenericFileSyncher<Sh, Th>, IGTFileSyncher where Sh : IGTSyncFileReadHandler where Th : IGTSyncFileWriteHandler {
  public GTApplicationSyncher() : base("Application Syncher", AppStatus.GTAppStates.SystemSyncRunning) {
    // Checksums are always compared so that a binary changed in place is noticed even when size
    // and time match.
    AlwaysUseCheckSum = true;
  }

  protected override void CheckFilesToCopy() {
    //Wait 1 Second until db is syncing is finished. If not check directories cause db means sut version folder is empty
    for (var syncCounter = 0; AppContext.AppStatus.Contains(AppStatus.GTAppStates.DbIsSyncing) && syncCounter < 100;
         syncCounter++) {
      Thread.Sleep(10);
    }

    // After a failed update the local software folder is left out and only the database folders
    // are taken from the share.
    if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.UpdateFailed)) {
      var client = new List<string> {"configuration\\database"};
      var server = new List<string> {
        "software\\x64",
        "configuration\\database\\Backup",
        "configuration\\database\\BackupBeforeUpgrade",
        "configuration\\database\\BackupDefaultAuth"
      };
      SearchGivenFolders(client, server);
    } else if (AppContext.AppStatus.Contains(AppStatus.GTAppStates.Admin) &&
             !AppContext.AppStatus.Contains(AppStatus.GTAppStates.InitSync)) {
      var client = new List<string> {"software"};
      var server = new List<string> {"software\\x64"};
      SearchGivenFolders(client, server);
    } else {
      var client = new List<string> {"software", "configuration\\database"};
      var server = new List<string> {
        "software\\x64",
        "configuration\\database\\Backup",
        "configuration\\database\\BackupBeforeUpgrade",
        "configuration\\database\\BackupDefaultAuth"
      };
      SearchGivenFolders(client, server);
    }

    FindDifferences(false);
  }

  protected override void CheckRequirements() {
    var worker = SyncWorker;

    // A missing destination, executable folder or database folder counts as a first install.
    if (!GTFileUtil.DirectoryExists(worker.DestinationFileHandler.Destination) ||
        !GTFileUtil.DirectoryExists(Path.GetDirectoryName(GTAppUtil.GetExecutable(worker.DestinationFileHandler.Destination))) ||
        !GTFileUtil.DirectoryExists(GTAppUtil.GetDatabaseFolder(worker.DestinationFileHandler.Destination))) {
      GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.Sync, GTLangUtil.GetTranslation("Dialog_FirstSync"), GTLangUtil.GetTranslation("Dialog_FirstSyncPleaseWait")));
      _ = Directory.CreateDirectory(worker.DestinationFileHandler.Destination);
      // NeedsRestart and InitSync are set before the messenger stops, so the restart and the next
      // start can still read them.
      GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.NeedsRestart));
      GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.InitSync));
      GTMessenger.Send(new GTStopMessengerMsg());
      Syncher.IsProgressShown = true;
    } else {
      // If the executable or database on the share keeps changing or stays locked, this syncher is
      // disabled for the run rather than copying a half-written file.
      if (IsChangingDetected()) {
        Logger.Info("Can not sync gardenor.exe or db file. These files are locked!");
        Disabled = true;
        return;
      }

      // The executable alone decides whether a newer version exists; if it matches, no notice is
      // shown.
      if (!GTSyncFileUtil.IsDifferent(GTAppUtil.GetExecutable(worker.SourceFileHandler.Source), GTAppUtil.GetExecutable(worker.DestinationFileHandler.Destination))) {
        return;
      }

      // After a failed update no new progress notice or restart is requested.
      if (!AppContext.AppStatus.Contains(AppStatus.GTAppStates.UpdateFailed)) {
        GTMessenger.Send(new GTOpenProgressDialogMessage(GTShowMessageConst.Sync, GTLangUtil.GetTranslation("Dialog_NewerVersionFound"),
                                                                                    GTLangUtil.GetTranslation("Dialog_NewerVersionFoundPleaseWait")));
        GTMessenger.Send(new GTAddAppStatus(AppStatus.GTAppStates.NeedsRestart));
        GTMessenger.Send(new GTStopMessengerMsg());
      }
    }
  }

  protected override void FindDifferences(bool rootFolderIncluded = false, bool checkForNoSubDirs = false) {
    var worker = SyncWorker;

    _ = GetFiles(rootFolderIncluded, checkForNoSubDirs);
    // The list is filtered on a copy because the queue being enumerated must not change during the
    // loop.
    var copyOfServerFiles = worker.SourceFileHandler.Files.ToList();
    foreach (var serverFile in worker.SourceFileHandler.Files) {
      RemoveServerOnlyFiles(copyOfServerFiles, serverFile);
    }

    worker.SourceFileHandler.Files = new ConcurrentQueue<GTFileInfo>(copyOfServerFiles);
    var copyOfClientFiles = worker.DestinationFileHandler.Files.ToList();
    // These two local DLLs are taken out of the client list, so they are not treated as
    // differences.
    foreach (var clientFile in worker.DestinationFileHandler.Files.Where(clientFile => clientFile.Name == "gt_user_x86e_win64.dll" || clientFile.Name == "SQLite.Interop.dll")) {
      _ = copyOfClientFiles.Remove(clientFile);
    }

    worker.DestinationFileHandler.Files = new ConcurrentQueue<GTFileInfo>(copyOfClientFiles);
    worker.GetDifferences();
  }

  //The file may be changed while copying and therefor not readable. In this cause the sync must be stopped
  private bool CheckChangeDetected() {
    var gardenorExeFile = GTAppUtil.GetExecutable(SyncWorker.SourceFileHandler.Source);
    var dbFile = GTAppUtil.GetDatabaseFile("sut.db", SyncWorker.SourceFileHandler.Source);
    // A missing executable or database, or a locked database, counts as a change, so the caller
    // keeps waiting.
    if (!File.Exists(gardenorExeFile) || !File.Exists(dbFile) || GTFileUtil.IsFileLocked(dbFile)) {
      return true;
    }

    var firstLength = new FileInfo(gardenorExeFile).Length;
    // If the executable's size differs across 100 ms, it is still being written.
    Thread.Sleep(100);
    var secondLength = new FileInfo(gardenorExeFile).Length;
    return firstLength != secondLength;
  }

  private bool IsChangingDetected() {
    var counter = 0;
    var changeDetected = true;
    // Tries up to 31 times with a 100 ms pause plus the check's own 100 ms, roughly six seconds at
    // most.
    while (changeDetected && counter <= 30) {
      Thread.Sleep(100);
      changeDetected = CheckChangeDetected();
      counter++;
    }

    return changeDetected;
  }

  private static void RemoveGtsa(ICollection<GTFileInfo> copyOfServerFiles, GTFileInfo serverFile) {
    if (serverFile.Name == "GTSA.exe" || serverFile.Name == "GTSA.exe.config") {
      _ = copyOfServerFiles.Remove(serverFile);
    }
  }

  private static void RemovePdbFiles(ICollection<GTFileInfo> copyOfServerFiles, GTFileInfo serverFile) {
    if (serverFile.Name == "GTSA.pdb" || serverFile.Name == "GARDENOR.pdb") {
      _ = copyOfServerFiles.Remove(serverFile);
    }
  }

  /// <summary>
  /// These share-only files are never copied to the client.
  /// </summary>
  private static void RemoveServerOnlyFiles(ICollection<GTFileInfo> copyOfServerFiles, GTFileInfo serverFile) {
    RemoveGtsa(copyOfServerFiles, serverFile);
    RemoveStoolsMigrationFiles(copyOfServerFiles, serverFile);
    RemovePdbFiles(copyOfServerFiles, serverFile);
  }

  private static void RemoveStoolsMigrationFiles(ICollection<GTFileInfo> copyOfServerFiles, GTFileInfo serverFile) {
    if (serverFile.Name == "exportToSQLite.exe" || serverFile.Name == "sqlite3.dll" || serverFile.Name == "SQLite.Interop.dll") {
      _ = copyOfServerFiles.Remove(serverFile);
    }
  }
}
