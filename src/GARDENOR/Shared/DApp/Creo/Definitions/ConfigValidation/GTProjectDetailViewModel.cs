/*
 * Collects one project's configuration details for display. The constructor copies the project
 * name and then fills ConfigPros with option entries from the model's ConfigPro and ConfigSup view
 * models, each tagged with a location level and a type. It then fills Batches with batch files
 * found in the parametric folders. Both collections must exist before any helper runs, because the
 * helpers only append to them. Errors while reading any source are swallowed, so a bad source just
 * yields fewer entries.
 */
using Shared.ViewModel;
using PostSharp.Patterns.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Shared.Threading;
using System.Windows;
using GARDENOR.Shared.DApp.ViewModel;
using Microsoft.EntityFrameworkCore;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel;
using Shared;
using Shared.Util;
using PostSharp.Patterns.Contracts;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTProjectDetailViewModel : GTBindableBaseNoValidation
    {
        public ObservableCollection<GTBatchFileDetail> Batches { get; set; }
        public ObservableCollection<GTConfigProDetail> ConfigPros { get; set; }
        public string ProjectName { get; set; }

        public GTProjectDetailViewModel(GARDENOR.Shared.DApp.Creo.UI.GTCreoInfoViewModel model)
        {
            ProjectName = model.Name;
            ConfigPros = new ObservableCollection<GTConfigProDetail>();
            Batches = new ObservableCollection<GTBatchFileDetail>();
            // The call order fixes the order of ConfigPros: ConfigPro entries for Standard, Unit,
            // Project and User, then ConfigSup entries for Standard, Unit and Project. Every entry
            // is flagged as used.
            AddConfigProOrSub(model.GlobalCproViewModel, GTDetailLocation.Standard, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.SearchModeCproViewModel, GTDetailLocation.Standard, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.UnitCproViewModel, GTDetailLocation.Unit, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.UnitSearchmodeCproViewModel, GTDetailLocation.Unit, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.ProjectCproViewModel, GTDetailLocation.Project, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.PrjSearchModeCproViewModel, GTDetailLocation.Project, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.UserFolderCproViewModel, GTDetailLocation.User, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.UserSearchmodeCproViewModel, GTDetailLocation.User, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.PrivateCproViewModel, GTDetailLocation.User, GTDetailType.ConfigPro, true);
            AddConfigProOrSub(model.GlobalCsupViewModel, GTDetailLocation.Standard, GTDetailType.ConfigSup, true);
            AddConfigProOrSub(model.SearchModeCsupViewModel, GTDetailLocation.Standard, GTDetailType.ConfigSup, true);
            AddConfigProOrSub(model.UnitCsupViewModel, GTDetailLocation.Unit, GTDetailType.ConfigSup, true);
            AddConfigProOrSub(model.UnitSearchModeCsupViewModel, GTDetailLocation.Unit, GTDetailType.ConfigSup, true);
            AddConfigProOrSub(model.ProjectCsupViewModel, GTDetailLocation.Project, GTDetailType.ConfigSup, true);
            AddConfigProOrSub(model.PrjSearchModeCsupViewModel, GTDetailLocation.Project, GTDetailType.ConfigSup, true);
            // The folder list keeps the order Standard, each current unit folder, Project, User.
            // With two unit folders that is five entries, and null or empty paths are filtered out
            // below.
            var folders = new List<(string, GTDetailLocation)> { (GTAppUtil.GetStandardFolder("parametric"), GTDetailLocation.Standard) };
            folders.AddRange(GTAppUtil.GetCurrentUnitFolders("parametric").Select(x => (x, GTDetailLocation.Unit)));
            folders.Add((GTAppUtil.GetProjectFolder(model.ProjectDir, "parametric"), GTDetailLocation.Project));
            folders.Add((GTAppUtil.GetCurrentUserFolder("parametric"), GTDetailLocation.User));
            foreach (var (folder, location) in folders.Where(x => !string.IsNullOrEmpty(x.Item1)))
            {
                // Each folder is searched three times. Because the patterns are prefix matches, a
                // file named prestart_a.bat matches only the first pattern, not "start*.bat".
                AddBatchFile(folder, "prestart_*.bat", location, GTDetailType.PreStartBatch);
                AddBatchFile(folder, "start*.bat", location, GTDetailType.StartBatch);
                AddBatchFile(folder, "stop*.bat", location, GTDetailType.StopBatch);
            }
        }

        /// <summary>
        /// Adds every file in path whose name matches needle, searching only the top folder. A
        /// missing or unreadable folder throws inside the try and is ignored, so that folder
        /// contributes nothing.
        /// </summary>
        private void AddBatchFile(string path, string needle, GTDetailLocation location, GTDetailType type)
        {
            try
            {
                foreach (string file in Directory.GetFiles(path, needle))
                {
                    Batches.Add(new GTBatchFileDetail(file, location, type, true));
                }                
            }
            catch { }
        }

        /// <summary>
        /// Enumerates one view model and casts each item to GTProjectOptionsInfo. A null source or
        /// a failed cast ends the loop silently, and entries added before the failure stay in
        /// ConfigPros.
        /// </summary>
        private void AddConfigProOrSub(GTGenericConfigViewModel entries, GTDetailLocation location, GTDetailType type, bool used)
        {
            try
            {
                foreach (GTProjectOptionsInfo p in entries)
                {
                    ConfigPros.Add(new GTConfigProDetail(p.FullName, location, type, used, p));
                }
            }
            catch { }
        }

        /// <summary>
        /// Flattens all dictionary values in enumeration order and adds their entries. A failure in
        /// any value stops the rest without raising an error.
        /// </summary>
        private void AddConfigProOrSub(IDictionary<string, GTGenericConfigViewModel> entries, GTDetailLocation location, GTDetailType type, bool used)
        {
            try
            {
                foreach (GTProjectOptionsInfo p in entries.SelectMany(kvp => kvp.Value))
                {
                    ConfigPros.Add(new GTConfigProDetail(p.FullName, location, type, used, p));
                }
            }
            catch { }
        }
    }
}
