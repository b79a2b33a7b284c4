/*
 * Exposes SolidWorks-named aliases over configuration state held by the base info view model, and
 * builds the proposed configuration lists for a project. GenerateProposedConfigs resolves the
 * project, rebuilds and filters the selectable entries, then, unless only selectables are wanted,
 * loads one view model per configuration scope from the app. Errors are logged, not rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using App_SolidWorks.DApp.SolidWorks.Enums;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using NLog;
using NLog.Fluent;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
    public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel
    {
        /// <summary>
        /// Each alias below reads and writes the base member directly, so setting either name
        /// changes the other.
        /// </summary>
        public GTGenericConfigViewModel ActiveSldregViewModel
        {
            get { return ProjectConfigViewModel; }
            set { ProjectConfigViewModel = value; }
        }

        public GTGenericConfigViewModel SelectedSldregViewModel
        {
            get { return SelectedConfigViewModel; }
            set { SelectedConfigViewModel = value; }
        }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> SldViewModels
        {
            get { return ConfigViewModelsByName; }
            set { ConfigViewModelsByName = value; }
        }

        /// <summary>
        /// Despite its name, this alias maps to ConfigPathsByName.
        /// </summary>
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> ActiveSolidWorksViewModels
        {
            get { return ConfigPathsByName; }
            set { ConfigPathsByName = value; }
        }

        public int ActiveTabSldregViewModel
        {
            get { return SelectedPageIndex; }
            set { SelectedPageIndex = value; }
        }

        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProViewModelCollection
        {
            get { return SelectableConfigPages; }
            set { SelectableConfigPages = value; }
        }

        public GTGenericConfigViewModel SelectedSelectableConfigProViewModel
        {
            get { return PrjPdmSldregConfigViewModel; }
            set { PrjPdmSldregConfigViewModel = value; }
        }

        /// <summary>
        /// Outside code can only read this collection; PostSharp's dependency analysis does not
        /// inspect it.
        /// </summary>
        [SafeForDependencyAnalysis]
        public ObservableCollection<GTAddOnViewModel> AddInNames { get; private set; }

        public void GenerateProposedConfigs(bool onlySelectables)
        {
            try
            {
                
                // Clearing first means the filtered list stays empty if the project cannot be
                // resolved, while the unfiltered list keeps its earlier contents.
                SelectableConfigProViewModelAllFiltered.Clear();

                if (!Prj.TryGetTarget(out var p))
                    return;

                // The app's selectable entries come first, and visible choose keys are appended
                // after them.
                SelectableConfigProViewModelAll =
                    new ObservableCollection<GTProjectOptionsInfo>(p.App.GetViewModel(GTConfigProType
                        .SelectableAll));

                foreach (var pMIO in
                    p.Model.SelectableChooseKeys.Where(x => x.IsVisible))
                    SelectableConfigProViewModelAll.Add(pMIO);
             
                // An entry is kept if any ';'-separated name has exactly one dot ("a.b" splits
                // into 2 parts, "a.b.c" into 3 and fails), or if any name contains, ignoring case,
                // the tag of an enabled project tag.
                foreach (
                    var pMI in SelectableConfigProViewModelAll.Where(x => x != null && (Array.Exists(x.FileName.Split(';'), y => y.Split('.').Length == 2)
                                                                                      || p.TagList.Where(t => t.Enabled)
                                                                                          .Any(s => Array.Exists(x.FileName.Split(';'), y => y.Contains(s.Tag, StringComparison.OrdinalIgnoreCase))))))
                    SelectableConfigProViewModelAllFiltered.Add(pMI);


                // In selectables-only mode the scope view models keep their previous values.
                if(onlySelectables) return;

                GlobalSldregViewModel = p.App.GetViewModel(GTConfigProType.Global);
                PdmSldregViewModel = p.App.GetViewModel(GTConfigProType.Searchmode);
                PrjPdmSldregViewModel = p.App.GetViewModel(GTConfigProType.ProjectSearchmode);
                ProjectSldregViewModel = p.App.GetViewModel(GTConfigProType.Project);
                PrivateSldregViewModel = p.App.GetViewModel(GTConfigProType.User);

          

                // The unit scopes use GetUnitViewModel instead of GetViewModel.
                UnitSldregViewModel = p.App.GetUnitViewModel(GTConfigProType.Unit);
                UnitPdmSldregViewModel =  p.App.GetUnitViewModel(GTConfigProType.UnitSearchmode);
             
             
                UserFolderSldregViewModel = p.App.GetViewModel(GTConfigProType.UserFolder);
                UserPdmSldregViewModel = p.App.GetViewModel(GTConfigProType.UserSearchmode);
            }
            catch (Exception e)
            {
                // Assignments made before the failure are kept.
                LogManager.GetCurrentClassLogger().Error().Exception(e).Message($@"{GetType().Name} | {e.Message}").Write();
            }
        }
    }
}
