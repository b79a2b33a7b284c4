/*
 * Reads and writes sync folders directly on disk. It turns absolute paths into root-relative ones,
 * lists directories (optionally filtered by an exclusion list and the known-folder list) and
 * gathers each directory's files. It also deletes destination folders and files that have no
 * counterpart. Results go into caller-owned collections: a ConcurrentQueue, or a List written
 * under a lock when filled in parallel. Most loops check the shared app status for SyncPaused and,
 * when it is set, invoke the caller's stop callback and end early. The Create*Thread methods
 * return threads that are not started, so the caller must start and join them before reading the
 * collections.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Context;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Sync.Result;
using Shared.Util;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GARDENOR.Sync;

public class GTFileSystemHandler : IGTSyncFileWriteHandler, IGTSyncFileReadHandler {
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTFileSystemHandler).ToString());
    private const string CheckingFolder = "Checking folder {0}";
    /// <summary>
    /// Read from the provider on every access, so each pause check sees the current shared status.
    /// </summary>
    private GTAppContext AppContext => GTContextProvider.AppContext;

    /// <summary>
    /// Cuts rootPath.Length characters and then any leading backslashes: root "C:\sync" and
    /// "C:\sync\a\b.txt" give "\a\b.txt" and then "a\b.txt". Every FullName must be at least as
    /// long as rootPath, or the slice throws.
    /// </summary>
    public IEnumerable<string> MakeFilesRelative(IEnumerable<GTFileInfo> directories, string rootPath) {
        return directories.Select(fi => fi.FullName[rootPath.Length..].TrimStart('\\')).ToList();
    }

    public List<string> MakeRelative(IEnumerable<string> directories, string rootPath) {
        // The root itself maps to "". Any other path loses the root plus one separator, so
        // "C:\sync\a" gives "a". The equality test here is ordinal and case-sensitive.
        return directories.Select(dir => string.Equals(dir, rootPath) ? "" : dir[(rootPath.Length + 1)..]).ToList();
    }

    /// <summary>
    /// The thread walks the directories in order and appends only each directory's top-level files
    /// to fileList. A failing directory is reported as a GTSyncError message, logged, and skipped.
    /// </summary>
    public Thread CreateAnalyzerThread(IEnumerable<string> directoryList, ConcurrentQueue<GTFileInfo> fileList, System.Action stop, string name) {
        return new Thread(() => {
            foreach (var srcDir in directoryList) {
                try {
                    var di = new DirectoryInfo(srcDir);
                    fileList.AddRange(di.GetFiles().AsGtFileInfo());
                    // Pause is checked after the append, so files of the directory just listed
                    // stay in fileList when the thread ends early.
                    if (!AppContext.AppStatus.Contains(GTAppStates.SyncPaused))
                        continue;
                    stop.Invoke();
                    return;
                }
                catch (Exception e) {
                    GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncError(name, srcDir, e)));
                    Logger.Error("Error: Error during sync Cause: {0}", e.Message);
                    Logger.Debug(e);
                }
            }
        });
    }

    /// <summary>
    /// Each entry in differenceQuery is relative to destination. The combined path is removed from
    /// directories whether or not it exists on disk, and only existing folders are then deleted
    /// recursively.
    /// </summary>
    public void DeleteDirectories(IEnumerable<string> differenceQuery, System.Action stop, List<string> directories, string destination) {
        foreach (var dir in differenceQuery) {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                stop.Invoke();
                return;
            }
            var currentDir = GTFileUtil.PathCombine(destination, dir);
            directories.Remove(currentDir);
            if (!GTFileUtil.DirectoryExists(currentDir)) continue;
            try {
                // The x86 and x64 folders beside the executable are never deleted. If the
                // executable has no directory name, the InvalidOperationException lands in the
                // empty catch and that folder is simply left in place.
                if (string.Equals(currentDir, GTFileUtil.PathCombine(Path.GetDirectoryName(GTAppUtil.GetExecutable(GTAppUtil.GetRootDir())) ?? throw new InvalidOperationException(), "x86"), StringComparison.OrdinalIgnoreCase))
                    continue;
                if (string.Equals(currentDir, GTFileUtil.PathCombine(Path.GetDirectoryName(GTAppUtil.GetExecutable(GTAppUtil.GetRootDir())) ?? throw new InvalidOperationException(), "x64"), StringComparison.OrdinalIgnoreCase))
                    continue;
                Logger.Debug("Deleting folder {0}", currentDir);
                GTFileUtil.DeleteFolder(currentDir, true);
            }
            catch {
            }
        }
    }

    public void DeleteFilesNotExistsOnServerDir(string name, string destination, string source, List<string> differenceQuery, System.Action stop) {
        // Nothing is deleted while a restart is pending.
        if (AppContext.AppStatus.Contains(GTAppStates.NeedsRestart)) return;
        // A missing source invokes stop before any deletion, so no destination file is removed in
        // that case.
        if (!GTFileUtil.DirectoryExists(source)) {
            stop.Invoke();
            return;
        }
        if (differenceQuery.Count == 0)
            return;
        Logger.Debug("Files(s) not found on server : {0}", string.Join(',', differenceQuery));
        foreach (var missingFile in differenceQuery) {
            // Pause is checked before each delete, so files already deleted stay deleted when the
            // loop stops.
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                stop.Invoke();
                return;
            }
            GTSyncFileUtil.Delete(GTFileUtil.PathCombine(destination, missingFile), name);
        }
    }

    public void SearchExplicitFolderRecursive(string name, string path, ConcurrentQueue<string> directories) {
        // Adds every descendant of path but not path itself.
        directories.AddRange(GTPathUtil.GetDirectoriesSafe(name, path, "*", SearchOption.AllDirectories));
    }

    public void SearchExplicitFolder(string name, string path, ConcurrentQueue<string> directories) {
        // Enqueues path as given, without checking that it exists.
        directories.Enqueue(path);
    }

    /// <summary>
    /// An existing path returns a one-item list. A missing one is created and yields an empty list,
    /// so the first call on a new folder reports nothing.
    /// </summary>
    public List<string> SearchExplicitFolder(string name, string path) {
        var directories = new List<string>();
        if (GTFileUtil.DirectoryExists(path))
            directories.Add(path);
        else {
            Directory.CreateDirectory(path);
        }
        return directories;
    }

    /// <summary>
    /// Only descendants are returned, never path itself. A missing path is created and gives an
    /// empty list.
    /// </summary>
    public List<string> SearchExplicitFolderRecursive(string name, string path) {
        var directories = new List<string>();
        if (GTFileUtil.DirectoryExists(path))
            directories.AddRange(GTPathUtil.GetDirectoriesSafe(name, path, "*", SearchOption.AllDirectories));
        else {
            Directory.CreateDirectory(path);
        }
        return directories;
    }

    /// <summary>
    /// Each watch directory is scanned in parallel, and an existing one enqueues itself and its
    /// non-excluded descendants. Queue order across watch directories is not fixed. state.Break
    /// only stops later iterations from starting, so the iteration that saw the pause still runs
    /// its scan.
    /// </summary>
    public Thread CreateServerThread(string name, List<string> listToWatch, string source, ConcurrentQueue<string> directories, IEnumerable<string> excludeList, System.Action stop) {
        return new Thread(() => {
            // ReSharper disable once AccessToModifiedClosure
            Parallel.ForEach(listToWatch, (watchDir, state)=>{
                if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                    stop.Invoke();
                    state.Break();
                }
                Logger.Debug(CheckingFolder, watchDir);
                try {
                    if (!GTFileUtil.DirectoryExists(watchDir))
                        return;
                    // Exclusion is tested on the path relative to source. If that test throws, the
                    // folder is logged and kept.
                    var subDirs = GTPathUtil.GetDirectoriesSafe(name, watchDir, "*", SearchOption.AllDirectories).Where(d => {
                        try {
                            Logger.Debug(CheckingFolder, d);
                            return !IsExcluded(name, excludeList, d, source);
                        }
                        catch (Exception e) {
                            Logger.Debug(e);
                        }
                        return true;
                    }).ToList();
                    Logger.Info("Found folder {1} below {0} by {2}", watchDir, subDirs.Count, name);
                    directories.Enqueue(watchDir);
                    directories.AddRange(subDirs);
                }
                catch (Exception e) {
                    Logger.Debug(e);
                }
            });
        });
    }

    /// <summary>
    /// This variant applies no exclusion list. The lock is needed because List is written from
    /// concurrent Parallel.ForEach bodies.
    /// </summary>
    public Thread CreateClientThread(string name, List<string> listToWatch, string source, List<string> directories, IEnumerable<string> excludeList, System.Action stop) {
        return new Thread(() => {
            Parallel.ForEach(listToWatch, (watchDir, state) => {
                if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                    stop.Invoke();
                    state.Break();
                }
                Logger.Debug(CheckingFolder, watchDir);
                try {
                    if (!GTFileUtil.DirectoryExists(watchDir))
                        return;
                    var subDirs = GTPathUtil.GetDirectoriesSafe(name, watchDir, "*", SearchOption.AllDirectories);
                    lock (directories) {
                        directories.Add(watchDir);
                        directories.AddRange(subDirs);
                    }
                }
                catch (Exception e) {
                    Logger.Error(e);
                }
            });
        });
    }

    /// <summary>
    /// Lists only the top-level children of path. When unknownFolder is false, a child must be both
    /// not excluded and in GTAppConsts.KnownFolder. When it is true, only the exclusion test
    /// applies, so unlisted folders pass too.
    /// </summary>
    public IEnumerable<string> GetDirsToWatch(string name, string path, List<string> excludedDirectories, bool unknownFolder) {
        return GTPathUtil.GetDirectoriesSafe(name, path, "*", SearchOption.TopDirectoryOnly).Where(!unknownFolder ? IsNotExcludedAndKnown(name, excludedDirectories, path) : IsNotExcluded(name, excludedDirectories, path)).ToList();
    }

    /// <summary>
    /// Runs synchronously on the calling thread. It has no existence check and no exclusion filter,
    /// and a failing watch directory is logged while the others continue.
    /// </summary>
    public void ScanFoldersRecursive(string name, IEnumerable<string> dirsToWatch, ConcurrentQueue<string> directories, System.Action stop) {
        // ReSharper disable once AccessToModifiedClosure
        Parallel.ForEach(dirsToWatch, (watchDir, state) => {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                stop.Invoke();
                state.Break();
            }
            Logger.Debug(CheckingFolder, watchDir);
            try {
                var subDirs = GTPathUtil.GetDirectoriesSafe(name, watchDir, "*", SearchOption.AllDirectories);
                Logger.Info("Found folder {1} below {0} by {2}", watchDir, subDirs.Count, name);
                directories.Enqueue(watchDir);
                directories.AddRange(subDirs);
            }
            catch (Exception e) {
                Logger.Error(e);
            }
        });
    }

    /// <summary>
    /// Same scan as the queue overload, with the List written under a lock because iterations run
    /// concurrently.
    /// </summary>
    public void ScanFoldersRecursive(string name, IEnumerable<string> dirsToWatch, List<string> directories, System.Action stop) {
        // ReSharper disable once AccessToModifiedClosure
        Parallel.ForEach(dirsToWatch, (watchDir, state) => {
            if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                stop.Invoke();
                state.Break();
            }
            Logger.Debug(CheckingFolder, watchDir);
            try {
                var subDirs = GTPathUtil.GetDirectoriesSafe(name, watchDir, "*", SearchOption.AllDirectories);
                Logger.Info("Found folder {1} below {0} by {2}", watchDir, subDirs.Count, name);
                lock (directories) {
                    directories.Add(watchDir);
                    directories.AddRange(subDirs);
                }
            }
            catch (Exception e) {
                Logger.Error(e);
            }
        });
    }

    /// <summary>
    /// Creates destination\dir only if it is missing. Any error is logged at debug level and
    /// swallowed.
    /// </summary>
    public void TryCreateDirectory(string destination, string dir) {
        try {
            var newDir = GTFileUtil.PathCombine(destination, dir);
            if (!GTFileUtil.DirectoryExists(newDir))
                GTSyncFileUtil.CreateDirectory(newDir);
        }
        catch (Exception x) {
            Logger.Debug(x);
        }
    }

    public FileStream GetFileStream(string path) {
        // FileShare.ReadWrite lets the file be read while another process has it open for writing.
        // The caller owns and must dispose the stream.
        return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }

    public bool CheckForLockFile(string source) {
        var lockFile = GTFileUtil.PathCombine(source, ".lock");
        if (!File.Exists(lockFile)) return false;
        var fileInfo = new FileInfo(lockFile);
        // A .lock file counts only if it was created under 5 minutes ago (UTC): one 4.9 minutes
        // old gives true, one 5 minutes old gives false.
        return (DateTime.UtcNow - fileInfo.CreationTimeUtc).TotalMinutes < 5;
    }

    public bool IsDirectory(string fullPath) {
        // GetAttributes throws for a path that does not exist.
        var attr = File.GetAttributes(fullPath);
        return attr.HasFlag(FileAttributes.Directory);
    }

    /// <summary>
    /// A null list counts as empty. The match is exact and case-sensitive on the path relative to
    /// origin: with origin "C:\src", "C:\src\tmp" becomes "tmp" and matches entry "tmp", but
    /// "C:\src\tmp\sub" becomes "tmp\sub" and does not.
    /// </summary>
    private static bool IsExcluded(string name, IEnumerable<string> excludedDirList, string target, string origin) {
        var excludedList = excludedDirList?.ToList() ?? new List<string>(0);
        var excluded = excludedList.Exists(d => new DirectoryInfo(target).FullName[(origin.Length + 1)..].Equals(d));
        if (excluded) {
            Logger.Debug("Folder {0} not handeld by {1}.", target, name);
        }
        return excluded;
    }

    /// <summary>
    /// Needs an exact, case-sensitive match of the relative path against the known-folder list. A
    /// null list means nothing is known.
    /// </summary>
    private static bool IsKnownFolder(string folder, string source) {
        var knownFolder = GTAppConsts.KnownFolder;
        return knownFolder != null && knownFolder.Any(d => new DirectoryInfo(folder).FullName[(source.Length + 1)..].Equals(d));
    }

    /// <summary>
    /// Any error during the test keeps the folder.
    /// </summary>
    private static Func<string, bool> IsNotExcluded(string name, IReadOnlyCollection<string> excludedDirectories, string rootDir) {
        return d => {
            try {
                Logger.Debug(CheckingFolder, d);
                return !IsExcluded(name, excludedDirectories, d, rootDir);
            }
            catch (Exception e) {
                Logger.Error(e);
            }
            return true;
        };
    }

    private static Func<string, bool> IsNotExcludedAndKnown(string name, IReadOnlyCollection<string> excludedDirectories, string rootDir) {
        return d => {
            try {
                Logger.Debug(CheckingFolder, d);
                // True only for folders that pass both tests. The local named excluded therefore
                // holds the keep result, and the message below is logged for kept folders.
                var excluded = !IsExcluded(name, excludedDirectories, d, rootDir) && IsKnownFolder(d, rootDir);
                if (excluded) {
                    Logger.Debug("Custom folder {0} is excluded by {1}.", d, name);
                }
                return excluded;
            }
            catch (Exception e) {
                Logger.Error(e);
            }
            return true;
        };
    }
}
