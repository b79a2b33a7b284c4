/*
 * Adds write operations on top of IGTSyncFileReadHandler: a client thread, deleting directories
 * and files absent on the server, and creating directories.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GARDENOR.Sync;

public interface IGTSyncFileWriteHandler : IGTSyncFileReadHandler
{
    Thread CreateClientThread(string name, List<string> listToWatch, string source, List<string> directories, IEnumerable<string> excludeList, Action stop);
    void DeleteDirectories(IEnumerable<string> differenceQuery, Action stop, List<string> directories, string destination);
    void DeleteFilesNotExistsOnServerDir(string name, string destination, string source, List<string> differenceQuery, Action stop);
    /// <summary>
    /// These overloads take or return a List instead of filling a ConcurrentQueue, so both forms
    /// coexist on one implementation.
    /// </summary>
    void ScanFoldersRecursive(string name, IEnumerable<string> dirsToWatch, List<string> directories, Action stop);
    List<string> SearchExplicitFolder(string name, string path);
    List<string> SearchExplicitFolderRecursive(string name, string path);
    void TryCreateDirectory(string destination, string dir);
}
