/*
 * Brings a destination directory tree in line with a source tree through the two handlers. The
 * Search methods or GetFiles first fill the handlers with directories and files from both sides,
 * and GetFiles also queues the source directories. GetDifferences then reads the source files and
 * puts each missing or changed one into the copy map. DoWork creates the queued directories,
 * copies every mapped file with optional MD5 checks and deletes destination files that the source
 * lacks. The directory queue and copy map are concurrent because parallel loops fill and drain
 * them, and each loop checks the SyncPaused status and calls a stop action before breaking.
 */
using System.Collections.Concurrent;
using System.IO;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared;
using Shared.AppStatus;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Sync.Result;
using Shared.Util;
using NLog;

#nullable disable

namespace GARDENOR.Sync;

public class GTSyncWorker<Sh, Th> where Sh : IGTSyncFileReadHandler
    where Th : IGTSyncFileWriteHandler
{
    /// <summary>
    /// The logger is named after GTFileSyncer rather than this class, so its output shares that
    /// logger's name and settings.
    /// </summary>
    private readonly Logger _logger = LogManager.GetLogger(typeof(GTFileSyncer).ToString());

    /// <summary>
    /// Holds source directories relative to the source root; GetFiles fills it and DoWork creates
    /// each one under the destination.
    /// </summary>
    private readonly ConcurrentQueue<string> _dirsToCreate;

    private readonly string _name;

    private readonly Action _stop;
    
    private readonly GTFileSyncer _syncher;

    /// <summary>
    /// Maps a source file to its full destination path; GetDifferences fills it and CopyFiles reads
    /// it, and TryAdd ignores a second entry for a key already present.
    /// </summary>
    private readonly ConcurrentDictionary<GTFileInfo, string> _toCopy;
    /// <summary>
    /// Both contexts are resolved on first use of StarterContext or SyncContext, not when the
    /// worker is built.
    /// </summary>
    private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
    private readonly Lazy<GTSyncContext> _syncContextLazy = GTContextProvider.LazyLoadContext.SyncContext;
    protected GTAppContext AppContext => GTContextProvider.AppContext;
    public GTSyncFileDestinationHandler<Th> DestinationFileHandler { get; }
    public GTSyncFileSourceHandler<Sh> SourceFileHandler { get; }
    protected GTStarterContext StarterContext => _starterContextLazy.Value;
    protected GTSyncContext SyncContext => _syncContextLazy.Value;

    /// <summary>
    /// The stored stop action is used by GetDifferences, GetFiles, the Search methods and
    /// CopyFiles, while DoWork takes its own stop for the directory loop and deletion. The
    /// destination handler is also given the source path.
    /// </summary>
    public GTSyncWorker(string name, Action stop, GTFileSyncer syncher, string source, string destination)
    {
        _stop = stop;
        _name = name;
        _syncher = syncher;
        _toCopy = new ConcurrentDictionary<GTFileInfo, string>();
        _dirsToCreate = new ConcurrentQueue<string>();
        SourceFileHandler = new GTSyncFileSourceHandler<Sh>(source);
        DestinationFileHandler = new GTSyncFileDestinationHandler<Th>(destination, source);
    }

    /// <summary>
    /// Returns false with no side effects when the source handler finds no lock file; otherwise it
    /// posts a server-update alert status and logs a warning.
    /// </summary>
    public bool CheckForLockFile()
    {
        if (!SourceFileHandler.CheckForLockFile()) return false;

        GTMessenger.Send(new GTAddAppStatus(GTAppStates.SyncAlertServerUpdate));
        _logger.Warn("Sync is pasued, environment is locked on server.");
        return true;
    }

    public void DoWork(GTAppStates syncRunningFlag, Action stop, bool alwaysUseCheckSum)
    {
        // The running flag is sent only when both the directory queue and the copy map are
        // non-empty, so a run that only copies files sends no flag.
        if (_dirsToCreate.Count > 0 && _toCopy.Count > 0) GTMessenger.Send(new GTAddAppStatus(syncRunningFlag));
        _logger.Debug("Starting Sync Task Syncer for {0}", _name);
        // Break stops further iterations from being scheduled, but the directory in hand is still
        // passed to TryCreateDirectory.
        Parallel.ForEach(_dirsToCreate, (dir, state) =>
        {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                stop();
                state.Break();
            }
            DestinationFileHandler.TryCreateDirectory(dir);
        });
        CopyFiles(alwaysUseCheckSum);
        DeleteFilesNotExistsOnServerDir(stop);
    }

    /// <summary>
    /// Runs once per gathered source file, so SourceFileHandler.Files must be filled first; an
    /// exception for one file is reported as a sync error and the other files go on.
    /// </summary>
    public void GetDifferences()
    {
        Parallel.ForEach(SourceFileHandler.Files, (fi, state) =>
        {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                _stop();
                state.Break();
            }
            if (fi == null) return;
            // Starts empty so the catch block can log and report even when the failure comes
            // before the path is built.
            var destinationfileName = "";
            try
            {
                _logger.Debug("Checking file {0} for changes.", fi.FullName);
                // Strips the source root and one separator from the full name, e.g. Source
                // "C:\srv" (6 chars) and "C:\srv\bin\a.dll" give "bin\a.dll", which is joined to
                // the destination root; the full name must begin with the root plus a separator.
                destinationfileName = GTFileUtil.PathCombine(DestinationFileHandler.Destination,
                    fi.FullName[(SourceFileHandler.Source.Length + 1)..]);
                if (!File.Exists(destinationfileName))
                {
                    _logger.Debug("File {0} not exsists local. Mark for copy", destinationfileName);
                    AddToCopy(fi, destinationfileName);
                    _syncher.AddFileInfo(fi);
                    return;
                }

                var clientfi = new GTFileInfo(new FileInfo(destinationfileName));

                // Identical files end here and are neither queued nor registered with the syncer.
                if (!GTSyncFileUtil.IsDifferent(fi, clientfi)) return;

                _toCopy.TryAdd(fi, destinationfileName);
                _syncher.AddFileInfo(fi);
            }
            catch (Exception ex)
            {
                _logger.Error("Error checking difference {0} / {1} Couse: {2}", destinationfileName, SourceFileHandler.Files, ex.Message);
                _logger.Debug(ex);
                GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncError(_name, destinationfileName, ex)));
            }
        });
    }

    /// <summary>
    /// Works out client and server directories relative to their roots, queues the distinct server
    /// ones and deletes client directories missing on the server before any file analysis runs.
    /// </summary>
    public void GetFiles(bool rootFolderIncluded, bool checkForEmptyDir)
    {
        var relativeClientDirs = DestinationFileHandler.MakeRelative();
        var relativeServerDirs = SourceFileHandler.MakeRelative().Distinct().ToList();
        _dirsToCreate.AddRange(relativeServerDirs);
        DeleteDirectoriesNotOnServer(relativeServerDirs, relativeClientDirs);
        if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
        {
            _stop();
            return;
        }
        if (rootFolderIncluded)
        {
            DestinationFileHandler.AddRootDir();
            SourceFileHandler.AddRootDir();
        }

        // Both analyzer threads are created before the second pause check, but they are started
        // only after it passes.
        var taskServer = SourceFileHandler.CreateAnalyzerThread(_name, _stop);
        var taskClient = DestinationFileHandler.CreateAnalyzerThread(_name, _stop);
        if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
        {
            _stop();
            return;
        }
        taskServer.Start();
        taskClient.Start();
        // Both joins finish before the empty check, so SourceFileHandler.Files is complete when it
        // is counted.
        taskClient.Join();
        taskServer.Join();
        if (!checkForEmptyDir) return;
        // Stop is called only when an empty-source check was asked for and the source yields
        // neither directories nor files.
        if (relativeServerDirs.Count != 0) return;
        if (SourceFileHandler.Files.Count != 0) return;
        _stop();
    }

    public void SearchExplicitFolder(string name, string serverSoftwarePath, string clientSoftwarePath)
    {
        // Only the source search gets the stop action.
        SourceFileHandler.SearchExplicitFolder(name, serverSoftwarePath, _stop);
        DestinationFileHandler.SearchExplicitFolder(name, clientSoftwarePath);
    }

    public void SearchExplicitFolderRecursive(string name, string serverSoftwarePath, string clientSoftwarePath)
    {
        SourceFileHandler.SearchExplicitFolderRecursive(name, serverSoftwarePath, _stop);
        DestinationFileHandler.SearchExplicitFolderRecursive(name, clientSoftwarePath);
    }

    /// <summary>
    /// Adds fixed exclusions to the caller's list in place, so calling again with the same list
    /// adds them again.
    /// </summary>
    public void SearchFoldersRecursiveWithExcludeList(List<string> excludedDirectories, bool unknownFolder)
    {
        excludedDirectories.Add("serveronly");
        excludedDirectories.Add("satelliteonly");
        excludedDirectories.Add(@"configuration\database\Backup");
        excludedDirectories.Add(@"configuration\database\BackupBeforeUpgrade");
        excludedDirectories.Add(@"configuration\database\BackupDefaultAuth");

        // Source and destination are scanned at the same time with the same exclusions, and the
        // method returns only after both threads have joined.
        var serverThread = new Thread(() =>
                                      {
                                          _logger.Debug("Searching source folder {0}", SourceFileHandler.Source);
                                          var dirs = 
                                              SourceFileHandler.GetDirsToWatch(_name, excludedDirectories, unknownFolder);
                                          var result = SourceFileHandler.ScanFolder(_name, dirs, _stop);
                                          _logger.Debug("Finished searching source folder {0}. Found {1} folder",
                                                            SourceFileHandler.Source, result);
                                      });

        var clientThread = new Thread(() =>
                                      {
                                          _logger.Debug("Searching destination folder {0}",
                                                            DestinationFileHandler.Destination);
                                          var dirs =
                                              DestinationFileHandler.GetDirsToWatch(_name, excludedDirectories, unknownFolder);
                                          var result = DestinationFileHandler.ScanFolder(_name, dirs, _stop);
                                          _logger.Debug("Finished searching destination folder {0}. Found {1} folder",
                                                            DestinationFileHandler.Destination, result);
                                      });

        serverThread.Start();
        clientThread.Start();
        clientThread.Join();
        serverThread.Join();
    }

    /// <summary>
    /// Each relative path is joined once to the source root and once to the destination root; the
    /// exclude list, possibly null, is passed to both handlers unchanged.
    /// </summary>
    public void SearchGivenFolders(IEnumerable<string> list, List<string> excludeList = null)
    {
        var serverPaths = new List<string>();
        var clientPaths = new List<string>();

        foreach (var path in list)
        {
            serverPaths.Add(GTFileUtil.PathCombine(SourceFileHandler.Source, path));
            clientPaths.Add(GTFileUtil.PathCombine(DestinationFileHandler.Destination, path));
        }

        if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
        {
            _stop();
            return;
        }

        var serverSearchThread = SourceFileHandler.CreateServerThread(_name, serverPaths, excludeList, _stop);
        var clientSearchThread = DestinationFileHandler.CreateClientThread(_name, clientPaths, excludeList, _stop);
        serverSearchThread.Start();
        clientSearchThread.Start();
        clientSearchThread.Join();
        serverSearchThread.Join();
    }

    private void AddToCopy(GTFileInfo fi, string clientFile)
    {
        _toCopy.TryAdd(fi, clientFile);
    }

    private void CopyFile(KeyValuePair<GTFileInfo, string> kvp, bool alwaysUseCheckSum)
    {
        try
        {
            // Directory entries are skipped; any exception is logged and reported as a sync error,
            // and the file still counts as done in CopyFiles.
            if (!SourceFileHandler.IsDirectory(kvp.Key.FullName)) CopyFile(kvp.Key.FullName, kvp.Value, alwaysUseCheckSum);
        }
        catch (Exception ex)
        {
            _logger.Error("Error copying file {0} to {1} Couse: {2}", kvp.Key.FullName, kvp.Value, ex.Message);
            _logger.Debug(ex);
            GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncError(_name, kvp.Value, ex)));
        }
    }

    private void CopyFile(string sourceFileName, string destinationFileName, bool alwaysUseCheckSum)
    {
        // Makes at most five copy attempts (i from 0 to 4); reaching i == 5 only logs a warning
        // and returns, so a file that never verifies throws nothing and is still marked done by
        // CopyFiles.
        for (var i = 0; i <= 5; i++)
        {
            if (i == 5)
            {
                _logger.Warn("Error while copying  file {0}", destinationFileName);
                return;
            }
            GTSyncFileUtil.Copy(sourceFileName, destinationFileName, _name);

            // With alwaysUseCheckSum every copy is checked, and a mismatch goes back for another
            // copy, e.g. five mismatches give five copies and log retries 1 to 5.
            if (alwaysUseCheckSum)
            {
                if (DoCheckSumValidation(sourceFileName, destinationFileName, i)) break;
                continue;
            }

            // Any non-empty "gardenor:noChecksum" argument skips verification after the first
            // copy, and so does a first sync server whose CheckSumValidate is not Yes.
            if (!AppContext.CmdArgs.GetCmdArg("gardenor:noChecksum").IsEmpty()) break;
            // Assumes the sync context lists at least one sync server; only the first one's
            // setting is read.
            if (SyncContext.GetSyncServer[0].CheckSumValidate != GTYesNo.Yes) break;
            if (DoCheckSumValidation(sourceFileName, destinationFileName, i)) break;
        }
    }

    private void CopyFiles(bool alwaysUseCheckSum)
    {
        Parallel.ForEach(_toCopy, (kvp, state) =>
        {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
            {
                _stop();
                state.Break();
            }
            CopyFile(kvp, alwaysUseCheckSum);
            // The completion task is not awaited, so the loop moves on without waiting for the
            // syncer to finish recording the file.
            _ = _syncher.DoneFileAsync(kvp.Key).ConfigureAwait(false);
        });
    }

    private void DeleteDirectoriesNotOnServer(IEnumerable<string> relativeServerDirs,
                                              IEnumerable<string> relativeClientDirs)
    {
        // The whole cleanup is skipped while the NeedsRestart status is set.
        if (AppContext.AppStatus.Contains(GTAppStates.NeedsRestart)) return;
        // Except yields distinct client entries absent from the server list, compared as ordinary
        // strings, e.g. client {a, b, b\c} and server {a} give {b, b\c}.
        var relativeClientDirToRemove = relativeClientDirs.Except(relativeServerDirs).ToList();
        _logger.Debug("Folder(s) not found on server : {0}", string.Join(',', relativeClientDirToRemove.ToArray()));
        DestinationFileHandler.DeleteDirectories(relativeClientDirToRemove, _stop);
    }

    private void DeleteFilesNotExistsOnServerDir(Action stop)
    {
        // File lists relative to each root are compared the same way, so a destination file whose
        // relative path is missing in the source list gets deleted.
        var diff = DestinationFileHandler.MakeFilesRelative().Except(SourceFileHandler.MakeFilesRelative()).ToList();
        DestinationFileHandler.DeleteFilesNotExistsOnServerDir(_name, diff, stop);
    }

    /// <summary>
    /// Returns true when both hashes match; retryCount only feeds the log message, shown counting
    /// from one.
    /// </summary>
    private bool DoCheckSumValidation(string firstFile, string secondFile, int retryCount)
    {
        // When GARDENOR_Update.exe sits next to GARDENOR.exe, that file is hashed in place of
        // GARDENOR.exe, on each side independently.
        if (Path.GetFileName(firstFile) == "GARDENOR.exe")
        {
            if (File.Exists(GTFileUtil.PathCombine(Path.GetDirectoryName(firstFile) ?? "", "GARDENOR_Update.exe")))
                firstFile = GTFileUtil.PathCombine(Path.GetDirectoryName(firstFile) ?? "", "GARDENOR_Update.exe");
        }

        if (Path.GetFileName(secondFile) == "GARDENOR.exe")
        {
            if (File.Exists(GTFileUtil.PathCombine(Path.GetDirectoryName(secondFile) ?? "", "GARDENOR_Update.exe")))
                secondFile = GTFileUtil.PathCombine(Path.GetDirectoryName(secondFile) ?? "", "GARDENOR_Update.exe");
        }

        var firstChecksum = GetHashFromFile(firstFile);
        var secondChecksum = GetHashFromFile(secondFile);
        if (firstChecksum == secondChecksum) return true;
        _logger.Warn("Checksum missmatch. {0} checksum {1}. {2} checksum {3}", firstFile, firstChecksum, secondFile, secondChecksum);
        _logger.Warn("Copy retry {0}", retryCount + 1);
        return false;
    }

    /// <summary>
    /// Hashes the whole file with MD5 and returns the digest as uppercase hex with the hyphens
    /// removed, 32 characters, which DoCheckSumValidation compares as plain strings.
    /// </summary>
    private static string GetHashFromFile(string fileName)
    {
        using (var stream = new BufferedStream(File.OpenRead(fileName)))
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}

/// <summary>
/// Has no members, so an instance carries nothing beyond its type.
/// </summary>
public class GTSyncErrorClearMessage
{
}
