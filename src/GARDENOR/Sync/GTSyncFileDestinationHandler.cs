/*
 * Ties one sync destination to a write handler of type H, keeping the destination path, its
 * directory list and its file queue, and forwarding each call to the handler together with that
 * state. The handler is created with Activator.CreateInstance, so H needs a public parameterless
 * constructor or construction throws.
 */
#region

using Shared.Sync;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

#endregion

namespace GARDENOR.Sync
{
    public class GTSyncFileDestinationHandler <H> where H : IGTSyncFileWriteHandler
    {
        private readonly H _handler;
        private readonly string _source;
        public string Destination { get; set; }
        /// <summary>
        /// The explicit folder searches replace this list wholesale, so a reference taken earlier
        /// stops following this instance.
        /// </summary>
        public List<string> Directories { get; set; }

        public ConcurrentQueue<GTFileInfo> Files { get; set; }
        public GTSyncFileDestinationHandler(string destination, string source)
        {
            Destination = destination;
            _source = source;
            Files = new ConcurrentQueue<GTFileInfo>();
            Directories = new List<string>();
            // Each wrapper gets its own handler, so state kept inside a handler is not shared
            // between destinations.
            this._handler = Activator.CreateInstance<H>();
        }
        public void AddRootDir()
        {
             Directories.Add(Destination);
        }

        public Thread CreateAnalyzerThread( string name, Action stop)
        {
            H h = this._handler;
            // The live Directories list and Files queue are handed over, not copies, so what the
            // handler sees depends on when its thread reads them.
            return h.CreateAnalyzerThread(Directories, Files, stop, name);
        }

        public Thread CreateClientThread( string name, List<string> sourceListToWatch,
             IEnumerable<string> excludeList, Action stop)
        {
            H h = this._handler;
            return h.CreateClientThread(name, sourceListToWatch, Destination, Directories, excludeList, stop);
        }

        public void DeleteDirectories(IEnumerable<string> differenceQuery,  Action stop)
        {
            H h = this._handler;
            h.DeleteDirectories(differenceQuery, stop, Directories, Destination);
        }

        public void DeleteFilesNotExistsOnServerDir(  string name,  List<string> differenceQuery, Action stop)
        {
            H h = this._handler;
            h.DeleteFilesNotExistsOnServerDir(name, Destination, _source, differenceQuery, stop);
        }

        public IEnumerable<string> GetDirsToWatch( string name,  List<string> excludedDirectories, bool unknownFolder)
        {
            H h = this._handler;
            return h.GetDirsToWatch(name, Destination, excludedDirectories, unknownFolder);
        }

        public IEnumerable<string> MakeFilesRelative()
        {
            H h = this._handler;
            return h.MakeFilesRelative(Files, Destination);
        }

        public IEnumerable<string> MakeRelative()
        {
            H h = this._handler;
            return h.MakeRelative(Directories, Destination);
        }

        public int ScanFolder( string name,
             IEnumerable<string> clientDirsToWatch, Action stop)
        {
            H h = this._handler;
            h.ScanFoldersRecursive(name, clientDirsToWatch, Directories, stop);
            // Counts the whole list after the scan, including entries already present before the
            // call.
            return Directories.Count;
        }

        public void SearchExplicitFolder( string name,  string path)
        {
            H h = this._handler;
            // Unlike the source wrapper, the handler returns a new list that replaces Directories
            // instead of filling the existing one.
            Directories = h.SearchExplicitFolder(name, path);
        }

        public void SearchExplicitFolderRecursive( string name,  string path)
        {
            H h = this._handler;
            Directories = h.SearchExplicitFolderRecursive(name, path);
        }

        public void TryCreateDirectory( string dir)
        {
            H h = this._handler;
            // The destination root is passed along so the handler can resolve dir against it.
            h.TryCreateDirectory(Destination, dir);
        }
    }
}
