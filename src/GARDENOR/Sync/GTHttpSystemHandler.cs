/*
 * Serves a sync source's folder and file lists from the lists held by GTFileTreeHelper, and builds
 * the threads that turn them into queues. Most methods first reload _folders and _files from
 * GTFileTreeHelper, then narrow them to the requested roots and store the narrowed lists back, so
 * IsDirectory and the analyzer thread see whatever the last narrowing left. Threads are returned
 * unstarted. The analyzer reads its directory list only when it runs, so directories must already
 * be queued by the server thread or a scan. Only the lock file check and GetFileStream touch the
 * disk directly, and ReadFileAsync fetches text over HTTP.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GARDENOR.Shared.Sync.Impl.FileTree;
using NLog;
using Shared;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Sync;
using Shared.Sync.Result;
using Shared.Util;
using GARDENOR.Context;

#endregion

namespace GARDENOR.Sync
{
    public class GTHttpSystemHandler : IGTSyncFileReadHandler
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GTHttpSystemHandler).ToString());

        private const string CheckingFolder = "Checking folder {0}";

        /// <summary>
        /// The current file view. CreateAnalyzerThread's thread reads it when it runs, not when the
        /// thread is created.
        /// </summary>
        private List<GTFileInfo> _files;
        /// <summary>
        /// The current folder view; IsDirectory answers from it without reloading.
        /// </summary>
        private List<string> _folders;
        private GTAppContext AppContext => GTContextProvider.AppContext;
        #region IGTSyncFileReadHandler Members

        /// <summary>
        /// Cuts by length only, then trims leading backslashes: root C:\a and C:\a\b\c.txt give
        /// \b\c.txt, then b\c.txt. A name shorter than rootPath makes Substring throw.
        /// </summary>
        public IEnumerable<string> MakeFilesRelative(IEnumerable<GTFileInfo> directories, string rootPath)
        {
            return directories.Select(fi => fi.FullName.Substring(rootPath.Length).TrimStart('\\')).ToList();
        }

        public List<string> MakeRelative( IEnumerable<string> directories, string rootPath)
        {
            // The root itself, ignoring case, maps to an empty string. Any other entry loses the
            // root plus one separator, so C:\a\b under C:\a becomes b. An entry no longer than the
            // root but not equal to it throws.
            return directories.Select(dir => string.Equals(dir, rootPath, StringComparison.OrdinalIgnoreCase) ? string.Empty : dir.Substring(rootPath.Length + 1)).ToList();
        }

        public IEnumerable<string> GetDirsToWatch(string name,  string path, List<string> excludedDirectories, bool unknownFolder)
        {
            GetFilesAndFolders();

            // Works on a copy, so GTFileTreeHelper's folder list is not modified.
            var refinedWatchingFolders = _folders.ToList();
            // List.Remove compares ordinally, so only an exact-case match of the root is dropped.
            refinedWatchingFolders.Remove(path);

            // datalib is resolved as a sibling of path: for path C:\p\src, everything under
            // C:\p\datalib is dropped. The entry is then removed from the caller's own list.
            if (excludedDirectories.Contains("datalib"))
            {
                string datalibpath = GTFileUtil.PathCombine(Directory.GetParent(path).FullName, "datalib");
                refinedWatchingFolders.RemoveAll(u => u.ToLower().StartsWith(datalibpath.ToLower()));
                excludedDirectories.Remove("datalib");
            }

            // These are prefix matches, so excluding bin under C:\p\src also drops
            // C:\p\src\binary. The known-folder check runs inside this loop, so it applies only
            // when at least one non-empty exclusion remains.
            foreach (string excludedDir in excludedDirectories.Where(x => !x.IsEmpty()))
            {
                string data = GTFileUtil.PathCombine(path, excludedDir);
                if (unknownFolder)
                {
                    refinedWatchingFolders.RemoveAll(u => u.ToLower().StartsWith(data.ToLower()) || IsKnownFolder(u, path));
                }
                else
                {
                    refinedWatchingFolders.RemoveAll(u => u.ToLower().StartsWith(data.ToLower()));
                }
            }

            _folders = refinedWatchingFolders;

            return _folders;
        }

        public bool CheckForLockFile( string source)
        {
            Logger.Debug("Checking lock file");
            string lockFile = GTFileUtil.PathCombine(source, ".lock");
            if (File.Exists(lockFile))
            {
                // An older lock file gives false, as does a missing one.
                return (DateTime.UtcNow - new FileInfo(lockFile).CreationTimeUtc).TotalMinutes < 5;
            }
            return false;
        }

        public bool IsDirectory(string fullPath)
        {
            return _folders.Contains(fullPath);
        }

        public FileStream GetFileStream(string path)
        {
            // FileShare.ReadWrite lets other processes keep reading or writing the file meanwhile.
            // The caller owns the stream and must dispose it.
            return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public Thread CreateAnalyzerThread(IEnumerable<string> directoryList,
            ConcurrentQueue<GTFileInfo> fileList, Action stop, string name)
        {
            var thread = new Thread(() =>
            {
                // Groups files by directory, ignoring case, so each listed directory needs one
                // lookup instead of a scan of all files.
                var fileDictionary = new Dictionary<string, List<GTFileInfo>>(StringComparer.OrdinalIgnoreCase);
                foreach (var file in _files)
                { 
                    if (!fileDictionary.ContainsKey(file.DirectoryName))
                    { 
                        fileDictionary.Add(file.DirectoryName, new List<GTFileInfo>());
                    }
                    fileDictionary[file.DirectoryName].Add(file);
                }

                // The directory list is read once here; anything queued later is not picked up.
                List<string> readOnlyList = directoryList.Distinct().ToList();
                List<GTFileInfo> gtFileInfos = new List<GTFileInfo>();

                foreach (var dir in readOnlyList)
                {
                    try
                    {
                        IEnumerable<GTFileInfo> files = fileDictionary.TryGetValue(dir, out var fl) ? fl : new List<GTFileInfo>();
                        gtFileInfos.AddRange(files);

                        // On pause the thread calls stop and returns before anything is added to
                        // fileList, so files gathered so far are dropped.
                        if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.SyncPaused))
                        {
                            stop();
                            return;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failing directory is reported as a sync error and the loop moves on.
                        GTMessenger.Send(new GTAddSyncResultMessage(new GTSyncError(name, dir, exception)));
                        Logger.Error("Error: Error during sync Cause: {0}", exception.Message);
                        Logger.Debug(exception);
                    }
                }
                fileList.AddRange(gtFileInfos.Distinct());
            })
            ;

            return thread;
        }
         
        public Thread CreateServerThread( string name,  List<string> listToWatch,
             string source, ConcurrentQueue<string> directories,
             IEnumerable<string> excludeList, Action stop)
        {

            // Narrowing happens at call time, before the thread starts, so IsDirectory and the
            // analyzer already see the narrowed view.
            GetFilesAndFolders();

            _folders = _folders.Where(x => listToWatch.Exists(watch => x.StartsWith(watch, StringComparison.OrdinalIgnoreCase))).ToList();
            _files = _files.Where(x => listToWatch.Exists(watch => x.FullName.StartsWith(watch, StringComparison.OrdinalIgnoreCase))).ToList(); 

            var thread = new Thread(() =>
            {
                // Roots run in parallel into one concurrent queue; overlapping roots can queue a
                // folder more than once.
                Parallel.ForEach(listToWatch, (watchDir, state) =>
                {
                    if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.SyncPaused))
                    {
                        stop();
                        // Break keeps later iterations from starting, but this iteration still
                        // goes on to queue its folders.
                        state.Break();
                    }

                    Logger.Debug(CheckingFolder, watchDir);

                    try
                    {
                        var folderList = _folders.Where(d =>
                        {
                            try
                            {
                                Logger.Debug(CheckingFolder, d);
                                return !IsExcluded(name, excludeList, d, source)
                                       && d.StartsWith(watchDir, StringComparison.OrdinalIgnoreCase);
                            }
                            catch (Exception e)
                            {
                                Logger.Debug(e);
                            }
                            // A folder whose check throws is kept.
                            return true;
                        }).ToList();
                        Logger.Info("Found folder {1} below {0} by {2}", watchDir, folderList.Count, name);
                        // The root is queued explicitly. A folder equal to source never passes the
                        // filter, because IsExcluded fails on it and counts it as excluded.
                        directories.Enqueue(watchDir);
                        directories.AddRange(folderList);
                    }
                    catch (Exception exception)
                    {
                        Logger.Debug(exception);
                    }
                });
            })
            {
                Name = "ServerThread_" + name
            };

            return thread;
        }

        #region ScanFolder

        public void ScanFoldersRecursive(string name,  IEnumerable<string> dirsToWatch, ConcurrentQueue<string> directories, Action stop)
        {
            // A null queue returns before the reload, leaving _folders and _files as they were.
            if (directories == null)
            {
                return;
            }

            GetFilesAndFolders();

            var files = new List<GTFileInfo>();

            foreach (var path in dirsToWatch)
            {
                directories.AddRange(_folders.Where(x => !x.IsEmpty() && x.StartsWith(path, StringComparison.OrdinalIgnoreCase)));
                files.AddRange(_files.Where(x => !x.FullName.IsEmpty() && x.FullName.StartsWith(path, StringComparison.OrdinalIgnoreCase)));
            }

            // The whole queue becomes the view, including entries queued earlier, such as the root
            // from AddRootDir.
            _folders = directories.ToList();
            _files = files;
        }

        public void SearchExplicitFolderRecursive(string name,  string path, ConcurrentQueue<string> directories)
        {
            GetFilesAndFolders();

            if (directories != null)
            {
                // The trailing separator keeps the path itself and look-alike siblings out: for
                // C:\a, C:\a\b matches but C:\a and C:\ab do not. The result is not stored back
                // into the view.
                directories.AddRange(_folders.Where(x => !x.IsEmpty() && x.StartsWith($"{path}{Path.DirectorySeparatorChar}", StringComparison.OrdinalIgnoreCase)));
            }
        }

        public void SearchExplicitFolder(string name,  string path, ConcurrentQueue<string> directories)
        {
            if (directories == null)
            {
                return;
            }

            GetFilesAndFolders();

            var files = new List<GTFileInfo>();
            directories.AddRange(_folders.Where(x => !x.IsEmpty() && string.Equals(x, path, StringComparison.OrdinalIgnoreCase)));
            
            // Only the last backslash segment of path is matched: for C:\data\docs, any file whose
            // directory name ends in docs is kept, such as one in C:\mydocs.
            files.AddRange(_files.Where(x => !x.DirectoryName.IsEmpty() && x.DirectoryName.EndsWith(path.Split('\\').Last(), StringComparison.OrdinalIgnoreCase)));
            _folders = directories.ToList();
            _files = files;
            
        }

        #endregion

        public async Task<string> ReadFileAsync(string url)
        {
            using HttpClient client = new HttpClient();
            var response = await client.GetAsync(url);
            // Throws HttpRequestException for a non-success status, so only a successful body is
            // returned.
            response.EnsureSuccessStatusCode();
            string responseBody = await response.Content.ReadAsStringAsync();
            return responseBody;
        }

        #endregion


        #region Private

        private void GetFilesAndFolders()
        {
            // Discards any earlier narrowing, so each search starts from the full lists rather
            // than the previous result.
            _files = GTFileTreeHelper.Files;
            _folders = GTFileTreeHelper.Folders;
        }

        /// <summary>
        /// Target is excluded when its path below origin equals an entry, or its path below
        /// origin's parent starts with one. With origin C:\r\src, bin excludes C:\r\src\bin, and
        /// src\obj excludes C:\r\src\obj\x. A null list gives false. Any exception, such as a
        /// target not longer than origin, gives true.
        /// </summary>
        private static bool IsExcluded( string name, IEnumerable<string> excludedDirList,  string target,
            string origin)
        {
            try
            {
                bool result = excludedDirList?.Any(d =>
                                                       target.Substring(origin.Length + 1)
                                                           .Equals(d, StringComparison.OrdinalIgnoreCase)
                                                       ||
                                                       target.Substring(Directory.GetParent(origin).FullName.Length + 1).StartsWith(d, StringComparison.OrdinalIgnoreCase)) ?? false;
                if (result)
                {
                    Logger.Debug("Folder {0} not handeld by {1}.", target, name);
                }
                return result;
            }
            catch
            {
                return true;
            }
        }

        private static bool IsKnownFolder( string folder,  string source)
        {
            // The length check keeps source itself from matching, and a null KnownFolder list
            // gives false.
            return GTAppConsts.KnownFolder?.Any(d => folder.Length > source.Length && folder.Substring(source.Length + 1).StartsWith(d, StringComparison.OrdinalIgnoreCase)) ?? false;
        }

        #endregion
    }
}
