/*
 * Read-side file operations for syncing: checking a source for a lock file, listing and scanning
 * folders, opening files and making paths relative to a root. Thread factories and scan methods
 * fill ConcurrentQueue collections, which one thread can fill while another reads, and take a stop
 * Action.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Shared.Sync;

namespace GARDENOR.Sync;

public interface IGTSyncFileReadHandler
{
    bool CheckForLockFile(string source);
    Thread CreateAnalyzerThread(IEnumerable<string> directoryList, ConcurrentQueue<GTFileInfo> fileList, Action stop, string name);
    Thread CreateServerThread(string name, List<string> listToWatch, string source, ConcurrentQueue<string> directories, IEnumerable<string> excludeList,
        Action stop);
    IEnumerable<string> GetDirsToWatch(string name, string path, List<string> excludedDirectories, bool unknownFolder);
    FileStream GetFileStream(string path);
    bool IsDirectory(string fullPath);
    /// <summary>
    /// This helper takes GTFileInfo items and returns a sequence; MakeRelative below takes strings
    /// and returns a List.
    /// </summary>
    IEnumerable<string> MakeFilesRelative(IEnumerable<GTFileInfo> directories, string rootPath);
    List<string> MakeRelative(IEnumerable<string> directories, string rootPath);
    void ScanFoldersRecursive(string name, IEnumerable<string> dirsToWatch, ConcurrentQueue<string> directories, Action stop);
    void SearchExplicitFolder(string name, string path, ConcurrentQueue<string> directories);
    void SearchExplicitFolderRecursive(string name, string path, ConcurrentQueue<string> directories);
}
