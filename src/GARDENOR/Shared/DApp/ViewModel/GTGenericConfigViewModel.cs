/*
 * Keeps one project options entry per full file name, with every lookup guarded by a shared lock.
 * Add returns an existing entry whose name matches ignoring case. Otherwise it posts the insert to
 * the UI thread and returns the new entry at once. Find also requires the file's last write time
 * and length to match, while Get matches on name alone.
 */
using GARDENOR.ViewModel;
using Shared.DApp.Generic;
using Shared.Sync;
using Shared.Threading;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARDENOR.Shared.DApp.ViewModel
{
    public class GTGenericConfigViewModel : ObservableCollection<GTProjectOptionsInfo>, Generic.ViewModel.IGTConfigViewModel
    {
        protected ObservableCollection<GTAddOnViewModel> Names;
        /// <summary>
        /// Guards every read in this class and the insert that Add posts to the UI thread.
        /// </summary>
        private readonly object _lock = new object();

        public string Folder { get; set; }

        public GTGenericConfigViewModel(ObservableCollection<GTAddOnViewModel> names)
        {
            Names = names;
        }

        public GTProjectOptionsInfo Add(IGTGenericProject prj, GTFileInfo fileInfo,
            Creo.GTProjectOptionsCustomizationContext customizationContext)
        {
            // The entity is built before the duplicate check, so it is dropped when a match
            // exists.
            var entity = new GTProjectOptionsInfo(customizationContext, fileInfo, prj, Names);
            // This check ignores case, and so does the lookup below.
            if (this.Contains(fileInfo.FullName))
            {
                lock (_lock)
                {
                    return this.FirstOrDefault(x => string.Equals(x.FullName, fileInfo.FullName, System.StringComparison.OrdinalIgnoreCase));
                }
            }
            // The insert runs later on the UI thread, so a Get called right after Add may still
            // return null.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lock (_lock)
                {
                    // This resolves to the collection's one-argument Add, not the three-argument
                    // method above.
                    Add(entity);
                }
            });
            return entity;
        }

        public GTProjectOptionsInfo Find(string cpro, System.IO.FileInfo fileInfo)
        {
            lock (_lock)
            {
                var dtui = fileInfo.LastWriteTimeUtc;
                var ln = fileInfo.Length;
                // An entry whose file has since changed size or timestamp does not match, so Find
                // returns null instead of outdated options.
                return this.FirstOrDefault(x => x.FullName == cpro && x.FileInfo.LastWriteTimeUtc == dtui && x.FileInfo.Length == ln);
            }
        }

        public GTProjectOptionsInfo Get(string file)
        {
            lock (_lock)
            {
                // Unlike Contains, == compares with exact case.
                return this.FirstOrDefault(x => x.FullName == file);
            }
        }

        private bool Contains(string file)
        {
            lock (_lock)
            {
                return this.Any(x => string.Equals(x.FullName, file, System.StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
