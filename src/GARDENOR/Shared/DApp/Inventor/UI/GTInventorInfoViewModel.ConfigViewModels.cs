/*
 * Holds the display state for one Inventor project: a weakly held project reference, the original
 * language, many config view models for PDM, private, project, user-folder and per-unit XML, and
 * the option lists. The constructor sets only the project reference, the language and three add-in
 * collections; the config view models have private setters, so only this class assigns them.
 * Setting SelectedIndex records the new index in a shared GTSelectedInfoHelper keyed by project.
 * WarningMsg falls back to the error message when no warning is set.
 */
using App_Inventor.DApp.Inventor.Enums;
using CommunityToolkit.Mvvm.DependencyInjection;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.Inventor.UI
{
    public partial class GTInventorInfoViewModel : GTGenericInfoViewModel
    {
        public GTInventorInfoViewModel(GTInventorProject prj, string origLang)
        {
            // Held weakly so this view model does not keep the project alive; SelectedIndex copes
            // with a collected target.
            ProjectRef = new WeakReference<GTInventorProject>(prj);
            OrigLang = origLang;
            // The add-in collections start empty rather than null.
            GardenorAddIns = [];
            GlobalAddInsDependent = [];
            GlobalAddInsIndependent = [];
        }

        public string Name { get; set; }
        public string OrigLang { get; }
        public GTGenericConfigViewModel PdmUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PdmXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PrivateUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PrivateXmlViewModel { get; private set; }
        public WeakReference<GTInventorProject> ProjectRef { get; }
        public GTGenericConfigViewModel PrjPdmUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel PrjPdmXmlViewModel { get; private set; }
        public string ProjectDir { get; set; }
        public GTGenericConfigViewModel ProjectUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel ProjectXmlViewModel { get; private set; }
        /// <summary>
        /// Nested collection: each inner collection holds one group of GTProjectOptionsInfo
        /// entries.
        /// </summary>
        public ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> SelectableConfigProsPaged { get; private set; }
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAll { get; set; }
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAllFiltered { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmUiXmlViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitPdmXmlViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitUiXmlViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitXmlViewModel { get; private set; }
        /// <summary>
        /// Excluded from PostSharp's automatic change notification.
        /// </summary>
        [IgnoreAutoChangeNotification] public GTYesNo UseReadOnlyMode { get; set; }
        public GTGenericConfigViewModel UserFolderUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel UserFolderXmlViewModel { get; private set; }
        public GTGenericConfigViewModel UserPdmUiXmlViewModel { get; private set; }
        public GTGenericConfigViewModel UserPdmXmlViewModel { get; private set; }
        [IgnoreAutoChangeNotification] public GTInventorVersion Version { get; set; }
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // SetProperty returns false for an unchanged value, so the helper is updated only
                // on a real change.
                if (!this.SetProperty(ref _selectedIndex, value) || ProjectRef == null) return;
                // If the project has been collected, the index stays local and is not recorded.
                if (ProjectRef.TryGetTarget(out GTInventorProject prj))
                {
                    // Resolved from the default IoC container; when no helper is registered,
                    // nothing is recorded.
                    GTSelectedInfoHelper ctxHlp = Ioc.Default.GetService<GTSelectedInfoHelper>();
                    if (ctxHlp != null)
                        ctxHlp[prj] = SelectedIndex;
                }
            }
        }

        [IgnoreAutoChangeNotification] public override int SortPos { get; set; }

        public string WarningMsg
        {
            // The setter stores only the warning. With no warning and an error of "X", the getter
            // returns "X".
            get => _warningMsg.IsEmpty() ? _errorMsg : _warningMsg;
            set => this.SetProperty(ref _warningMsg, value);
        }
    }
}
