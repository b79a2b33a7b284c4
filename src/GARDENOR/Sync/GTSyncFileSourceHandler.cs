/*
 * Ties one sync source to a read handler of type H, holding the source path, a directory queue and
 * a file queue, and forwarding calls to the handler with that state. With GTHttpSystemHandler,
 * scans and the server thread fill Directories, and the analyzer thread turns them into Files.
 * MakeRelative and MakeFilesRelative then express both relative to Source.
 * Activator.CreateInstance gives each wrapper its own handler and throws if H lacks a public
 * parameterless constructor.
 */
#region

using Shared.Sync;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Shared.Util;

#endregion

namespace GARDENOR.Sync
{
    public class GTSyncFileSourceHandler <H> where H : IGTSyncFileReadHandler
    {
        private readonly H _handler;
        public ConcurrentQueue<string> Directories { get; set; }
        public ConcurrentQueue<GTFileInfo> Files { get; set; }
        public string Source { get; set; }

        public GTSyncFileSourceHandler( string source)
        {
            Source = source;
            Files = new ConcurrentQueue<GTFileInfo>();
            Directories = new ConcurrentQueue<string>();
            this._handler = Activator.CreateInstance<H>();
        }

        public void AddRootDir()
        {
             // With GTHttpSystemHandler, the queued root also ends up in the folder view that
             // ScanFoldersRecursive stores.
             Directories.Enqueue(Source);
        }

        public bool CheckForLockFile()
        {
            H h = this._handler;
            return h.CheckForLockFile(Source);
        }

        public Thread CreateAnalyzerThread( string name, Action stop)
        {
            H h = this._handler;
            // The same queues are passed by reference, so the analyzer sees whatever has been
            // queued by the time its thread reads them.
            return h.CreateAnalyzerThread(Directories, Files, stop, name);
        }

        public Thread CreateServerThread( string name,
             List<string> sourceListToWatch, IEnumerable<string> excludeList,
             Action stop)
        {
            H h = this._handler;
            return h.CreateServerThread(name, sourceListToWatch, Source, Directories, excludeList, stop);
        }

        public IEnumerable<string> GetDirsToWatch( string name,  List<string> excludedDirectories, bool unknownFolder)
        {
            H h = this._handler;
            return h.GetDirsToWatch(name, Source, excludedDirectories, unknownFolder);
        }

        public FileStream GetFileReadStream(KeyValuePair<GTFileInfo, string> kvp)
        {
            H h = this._handler;
            // Only the key's full name is used to open the stream; the caller must dispose it.
            return h.GetFileStream(kvp.Key.FullName);
        }

        public bool IsDirectory( string fullPath)
        {
            H h = this._handler;
            return h.IsDirectory(fullPath);
        }

        public IEnumerable<string> MakeFilesRelative()
        {
            H h = this._handler;
            return h.MakeFilesRelative(Files, Source);
        }

        public List<string> MakeRelative()
        {
            H h = this._handler;
            return h.MakeRelative(Directories, Source);
        }

        public int ScanFolder( string name,
             IEnumerable<string> dirsToWatch, Action stop)
        {
            H h = this._handler;
            h.ScanFoldersRecursive(name, dirsToWatch, Directories, stop);
            // The count covers the whole queue after the scan, including the root if AddRootDir
            // ran first.
            return Directories.Count;
        }

        public void SearchExplicitFolder( string name,  string path, Action stop)
        {
            // A missing Source calls stop and skips the search, leaving Directories unchanged.
            if (!GTFileUtil.DirectoryExists(Source))
            {
                stop();
                return;
            }

            H h = this._handler;
            h.SearchExplicitFolder(name, path, Directories);
        }

        public void SearchExplicitFolderRecursive( string name,  string path, Action stop)
        {

            if (!GTFileUtil.DirectoryExists(Source))
            {
                stop();
                return;
            }
            H h = this._handler;
            h.SearchExplicitFolderRecursive(name, path, Directories);
        }
    }
}
