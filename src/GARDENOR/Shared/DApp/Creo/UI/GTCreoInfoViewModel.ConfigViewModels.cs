/*
 * Holds the configuration view models for the project, unit and search-mode settings, along with
 * the selection state of the info view. Setting SelectedIndex stores the new index for the weakly
 * referenced project in a GTSelectedInfoHelper taken from the default IoC container. Setting
 * SelectedStartKey sends telemetry, copies the key into the project's TxtProeKey and revalidates
 * the project.
 */
using GARDENOR.Shared.DApp;
using GARDENOR.Shared.DApp.Creo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.ViewModel;


namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        public GTGenericConfigViewModel PrjSearchModeCproViewModel { get; private set; }
        public GTGenericConfigViewModel PrjSearchModeCsupViewModel { get; private set; }
        public GTGenericConfigViewModel ProjectCproViewModel { get; private set; }
        public GTGenericConfigViewModel ProjectCsupViewModel { get; private set; }
        public string ProjectDir { get; set; }
        public string Release { get; set; }
        public GTGenericConfigViewModel SearchModeCproViewModel { get; private set; }
        public ObservableCollection<GTProjectOptionsInfo> SelectableConfigProViewModelAll { get; private set; }
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // The per-project index is stored only when SetProperty reports a real change and
                // the project is still alive, so assigning the same index again does nothing.
                if (SetProperty(ref _selectedIndex, value) && Prj != null && this.Prj.TryGetTarget(out var prj))
                {
                    OnPropertyChanged(nameof(SelectedIndex));
                    var _selectedInfo = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTSelectedInfoHelper>();
                    // If no GTSelectedInfoHelper is registered, the new index stays in this view
                    // model only.
                    if (_selectedInfo != null)
                        _selectedInfo[prj] = SelectedIndex;
                }
            }
        }

        public GTPsfKeyUsageDto SelectedStartKey
        {
            get
            {
                return _selectedStartKey;
            }
            set
            {
                SetProperty(ref _selectedStartKey, value);
                OnPropertyChanged(nameof(SelectedStartKey));
                // Telemetry is sent on every assignment, even an unchanged one; a null key yields
                // the text "psfKey: " with nothing after it.
                Globals.TelemetryProxy.SendStoryLine("Creo_Startkey_Change", "psfKey: " + value?.PsfKey);
                // The result of TryGetTarget is ignored because prj is null when the target has
                // been collected, and the null check below handles that.
                this.Prj.TryGetTarget(out var prj);
                if (prj != null)
                {
                    // A null start key clears TxtProeKey, and the revalidation then runs on the
                    // project without a key.
                    prj.Prj.TxtProeKey = _selectedStartKey?.PsfKey;
                    ReValidateProject(true);
                }
            }
        }

        public string Setup
        {
            get
            {
                return _setup;
            }
            set
            {
                SetProperty(ref _setup, value);
                OnPropertyChanged(nameof(Setup));
            }
        }

        public bool ShowAltPath { get; set; }

        public override int SortPos { get; set; }
        public GTProjectOptionsInfo TkInfoModel { get; set; }

        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitCproViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitCsupViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSearchmodeCproViewModel { get; private set; }
        public GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> UnitSearchModeCsupViewModel { get; private set; }
    }
}
