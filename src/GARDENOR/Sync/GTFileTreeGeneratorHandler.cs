/*
 * Offers the same read-side operations as the disk handler, but answers them from a cached file
 * tree taken from GTFileTreeHelper into _files and _folders instead of from the disk. Several
 * methods reload that cache and then replace it with a filtered subset: GetDirsToWatch,
 * CreateServerThread, ScanFoldersRecursive and SearchExplicitFolder. IsDirectory and the analyzer
 * thread read whatever the last such call left, so call order changes their results, and they fail
 * on null fields if no loading call ran first. Path matching is mostly case-insensitive prefix
 * matching on full paths.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Context;
using GARDENOR.Shared.Sync.Impl.FileTree;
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
using System;

namespace GARDENOR.Sync;

public class GTFileTreeGeneratorHandler : IGTSyncFileReadHandler {
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTFileTreeGeneratorHandler).ToString());
    private const string CheckingFolder = "Checking folder {0}";

    private List<GTFileInfo> _files;
    private List<string> _folders;
    private GTAppContext AppContext => GTContextProvider.AppContext;
    public IEnumerable<string> MakeFilesRelative(IEnumerable<GTFileInfo> directories, string rootPath) {
        return directories.Select(fi => fi.FullName[rootPath.Length..].TrimStart('\\')).ToList();
    }

    public List<string> MakeRelative(IEnumerable<string> directories, string rootPath) {
        // Unlike the disk handler, the root comparison ignores case.
        return directories.Select(dir => string.Equals(dir, rootPath, StringComparison.OrdinalIgnoreCase) ? "" : dir[(rootPath.Length + 1)..]).ToList();
    }

    public IEnumerable<string> GetDirsToWatch(string name, string path, List<string> excludedDirectories, bool unknownFolder) {
        // Starts from every cached folder, not just top-level children, minus path itself (exact,
        // case-sensitive Remove).
        GetFilesAndFolders();
        var result = _folders.ToList();
        result.Remove(path);
        // The "datalib" entry is matched against the sibling folder parent\datalib rather than a
        // child of path, and is then removed from the caller's list, which changes that list for
        // later use.
        if (excludedDirectories.Contains("datalib")) {
            var data = GTFileUtil.PathCombine(Directory.GetParent(path).FullName, "datalib");
            result.RemoveAll(u => u.ToLower().StartsWith(data.ToLower()));
            excludedDirectories.Remove("datalib");
        }
        // Removal is by case-insensitive prefix, so entry "tmp" also removes "C:\src\tmp2". Known
        // folders are dropped only when unknownFolder is true, and only inside this loop, so with
        // no non-empty exclusions they stay.
        foreach (var s in excludedDirectories.Where(x => !x.IsEmpty()).Select(x => GTFileUtil.PathCombine(path, x))) {
            if (unknownFolder) {
                result.RemoveAll(u => u.ToLower().StartsWith(s.ToLower()) || IsKnownFolder(u, path));
            }
            else {
                result.RemoveAll(u => u.ToLower().StartsWith(s.ToLower()));
            }
        }
        // Narrows the cache, so IsDirectory and later calls see only this filtered set.
        _folders = result;
        return _folders;
    }

    public bool CheckForLockFile(string source) {
        Logger.Debug("Checking lock file");
        var lockFile = GTFileUtil.PathCombine(source, ".lock");
        if (!File.Exists(lockFile)) return false;
        var fileInfo = new FileInfo(lockFile);
        return (DateTime.UtcNow - fileInfo.CreationTimeUtc).TotalMinutes < 5;
    }

    public bool IsDirectory(string fullPath) {
        // Uses only the cached list with an exact, case-sensitive match; the disk is not touched.
        return _folders.Contains(fullPath);
    }

    public FileStream GetFileStream(string path) {
        return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }

    /// <summary>
    /// _files is read when the thread runs, not when it is created, so a narrowing call made before
    /// Start changes what it sees.
    /// </summary>
    public Thread CreateAnalyzerThread(IEnumerable<string> directoryList, ConcurrentQueue<GTFileInfo> fileList, System.Action stop, string name) {
        return new Thread(() => {
            var filesMap = new Dictionary<string, List<GTFileInfo>>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in _files) {
                if (!filesMap.ContainsKey(file.DirectoryName))
                    filesMap.Add(file.DirectoryName,new List<GTFileInfo>());
                filesMap[file.DirectoryName].Add(file);
            }
            // Matches go into a local list that reaches fileList only after the loop. A pause
            // therefore returns before the final append and adds nothing.
            var list = directoryList.Distinct().ToList();
            var outList = new List<GTFileInfo>();
            foreach (var srcDir in list) {
                try {
                    // Lookup ignores case, so "C:\A" and "c:\a" find the same files. A directory
                    // with no cached files adds nothing.
                    var x = filesMap.TryGetValue(srcDir, out var file) ? file : new List<GTFileInfo>();
                    outList.AddRange(x);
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
            // Deduplicated with Distinct before the single append.
            fileList.AddRange(outList.Distinct());
        });
    }

    public Thread CreateServerThread(string name, List<string> listToWatch, string source, ConcurrentQueue<string> directories, IEnumerable<string> excludeList, System.Action stop) {
        GetFilesAndFolders();
        // Narrowing happens eagerly when the thread is created, keeping only cached folders and
        // files under some watch directory.
        _folders = _folders.Where(x => listToWatch.Exists(watch => x.StartsWith(watch, StringComparison.OrdinalIgnoreCase))).ToList();
        _files = _files.Where(x => listToWatch.Exists(watch => x.FullName.StartsWith(watch, StringComparison.OrdinalIgnoreCase))).ToList();
        return new Thread(() => {
            // ReSharper disable once AccessToModifiedClosure
            Parallel.ForEach(listToWatch, (watchDir, state) => {
                if (AppContext.AppStatus.Contains(GTAppStates.SyncPaused)) {
                    stop.Invoke();
                    state.Break();
                }
                Logger.Debug(CheckingFolder, watchDir);
                try {
                    // IsExcluded catches its own errors and reports them as excluded, so a folder
                    // that cannot be made relative to source is dropped. If the cache holds
                    // watchDir itself, it passes the prefix test and is enqueued a second time.
                    var subDirs = _folders.Where(d => {
                        try {
                            Logger.Debug(CheckingFolder, d);
                            return !IsExcluded(name, excludeList, d, source) && d.StartsWith(watchDir, StringComparison.OrdinalIgnoreCase);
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
        }) { Name = "ServerThread_" + name };
    }

    public void ScanFoldersRecursive(string name, IEnumerable<string> dirsToWatch, ConcurrentQueue<string> directories, System.Action stop) {
        // A null queue returns before the cache is reloaded. This overload never checks for pause
        // and never calls stop.
        if (directories == null) return;
        GetFilesAndFolders();
        var files = new List<GTFileInfo>();
        foreach (var path in dirsToWatch) {
            // The prefix test includes the watch path itself when it is cached.
            directories.AddRange(_folders.Where(x => !x.IsEmpty() && x.StartsWith(path, StringComparison.OrdinalIgnoreCase)));
            files.AddRange(_files.Where(x => !x.FullName.IsEmpty() && x.FullName.StartsWith(path, StringComparison.OrdinalIgnoreCase)));
        }
        // The cache becomes the whole queue, including anything it held before this call.
        _folders = directories.ToList();
        _files = files;
    }

    public void SearchExplicitFolderRecursive(string name, string path, ConcurrentQueue<string> directories) {
        GetFilesAndFolders();
        // Adds only strict descendants, by requiring the separator after path. The cache is
        // reloaded but not narrowed.
        if (directories != null)
            directories.AddRange(_folders.Where(x => !x.IsEmpty() && x.StartsWith(path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)));
    }

    public void SearchExplicitFolder(string name, string path, ConcurrentQueue<string> directories) {
        if (directories == null) return;
        GetFilesAndFolders();
        var files = new List<GTFileInfo>();
        directories.AddRange(_folders.Where(x => !x.IsEmpty() && string.Equals(x, path, StringComparison.OrdinalIgnoreCase)));
        // Files are matched only by the last backslash segment of path: "C:\src\cfg" gives "cfg",
        // which also matches "C:\other\cfg" and "C:\src\mycfg".
        files.AddRange(_files.Where(x => !x.DirectoryName.IsEmpty() && x.DirectoryName.EndsWith(path.Split('\\').Last(), StringComparison.OrdinalIgnoreCase)));
        _folders = directories.ToList();
        _files = files;
    }

    /// <summary>
    /// Takes the helper's lists as they are. Narrowing in this class assigns new lists rather than
    /// editing these.
    /// </summary>
    private void GetFilesAndFolders() {
        _files = GTFileTreeHelper.Files;
        _folders = GTFileTreeHelper.Folders;
    }

    private static bool IsExcluded(string name, IEnumerable<string> excludedDirList, string target, string origin) {
        try {
            // Two tests decide exclusion: the path relative to origin equals the entry, or the
            // path relative to origin's parent starts with it. With origin "C:\root\src" and
            // target "C:\root\src\tmp", entry "tmp" matches the first test and "src\tmp" matches
            // the second.
            var excluded = excludedDirList != null && excludedDirList.Any(d => target[(origin.Length + 1)..].Equals(d, StringComparison.OrdinalIgnoreCase) || target[(Directory.GetParent(origin).FullName.Length + 1)..].StartsWith(d, StringComparison.OrdinalIgnoreCase));
            if (excluded) {
                Logger.Debug("Folder {0} not handeld by {1}.", target, name);
            }
            return excluded;
        }
        catch {
            // Any failure, such as origin having no parent, counts as excluded.
            return true;
        }
    }

    private static bool IsKnownFolder(string folder, string source) {
        var knownFolder = GTAppConsts.KnownFolder;
        // Prefix match on the relative path, so subfolders of a known folder count as known too.
        // The length guard keeps source itself from being sliced.
        return knownFolder != null && knownFolder.Any(d => folder.Length > source.Length && folder[(source.Length + 1)..].StartsWith(d, StringComparison.OrdinalIgnoreCase));
    }
}
