/*
 * Holds the display and editing state for one Creo project: versions, install details, language,
 * error and warning text and license data. The constructor keeps only a weak reference to the
 * project, stores the Windchill URL, original language and add-on list, creates three empty add-on
 * collections and then calls RefreshFromProject. Each property with a backing field calls
 * SetProperty and then raises PropertyChanged itself. Setting HasErrors or HasWarnings to true
 * sends a telemetry story line and then recomputes the show-error flag. A Lang change is saved as
 * a user customization only after _init has been set.
 */
using GARDENOR.Shared.DApp.Generic.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization.Json;
using System.ComponentModel.Design;

using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.Shared.DB.DTO;
using Newtonsoft.Json;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Api.Enums.SUT;



namespace GARDENOR.Shared.DApp.Creo.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region private_members

        private string _creoVersion;
        private string _definitions;
        private string _errorMsg;
        private bool _hasErrors;
        private bool _hasWarnings;


        /// <summary>
        /// Gates the Lang setter, so Lang assignments made while this is false do not write or
        /// remove a user customization.
        /// </summary>
        private bool _init;
        private string _installString;
        private string _installTargetFolder;
        private bool _isBorrowed;     
        
        private GTCreoLangId _lang;
        private string _newVersion;
        private int _selectedIndex;
        private GTPsfKeyUsageDto _selectedStartKey;
        private string _setup;
        private string _userUi;
        private string _warningMsg;


        #endregion

        public GTCreoInfoViewModel(GTCreoProject prj, string wtUrl, string origLang, ObservableCollection<GARDENOR.ViewModel.GTAddOnViewModel> tkNames)
        {
            // Only a weak reference is held, so any code reading Prj has to handle TryGetTarget
            // yielding no project.
            Prj = new WeakReference<GTCreoProject>(prj);
            Windchill = wtUrl;
            OrigLang = origLang;
            TkNames = tkNames;
            TkTextNames = new ObservableCollection<GARDENOR.ViewModel.GTAddOnViewModel>();
            TkAppDataNames = new ObservableCollection<GARDENOR.ViewModel.GTAddOnViewModel>();
            TkAltPathNames = new ObservableCollection<GARDENOR.ViewModel.GTAddOnViewModel>();
            // The three collections above already exist when RefreshFromProject runs.
            RefreshFromProject();
        }

        #region public_fields



        public string AltPath { get; set; }

        public string CompleteStartkey { get; set; }

        public GTYesNo CreoIsSelectable { get; set; }

        public string CreoVersion
        {
            get => _creoVersion;
            set
            {
                SetProperty(ref _creoVersion, value);
                OnPropertyChanged(nameof(CreoVersion));
            }
        }

        public string CurrentStartKey { get; set; }

        public string DataDir { get; set; }
        
        public string Definitions
        {
            get => _definitions;
            set
            {
                SetProperty(ref _definitions, value);
                OnPropertyChanged(nameof(Definitions));
            }
        }

        public string Dir { get; set; }

        public string ErrorMsg
        {
            get
            {
                // When no error text is set, the warning text is returned. For example, with an
                // empty error and the warning "x", ErrorMsg reads "x".
                if (!_errorMsg.IsEmpty())
                    return _errorMsg;
                else
                    return _warningMsg;
            }
            set
            {
                SetProperty(ref _errorMsg, value);
                OnPropertyChanged(nameof(ErrorMsg));
            }
        }

        public List<string> Features { get; set; }


        public GTGenericConfigViewModel GlobalCproViewModel { get; private set; }

        public GTGenericConfigViewModel GlobalCsupViewModel { get; private set; }

        public bool HasErrors
        {
            get => _hasErrors;
            set
            {
                SetProperty(ref _hasErrors, value);
                OnPropertyChanged(nameof(HasErrors));
                // The telemetry text is read from ErrorMsg, which falls back to the warning text.
                // Assign ErrorMsg before setting HasErrors, or the story line reports stale or
                // warning text.
                if (value)
                    Globals.TelemetryProxy.SendStoryLine("Creo_Project_Error",
                        $"error: {ErrorMsg}");

                // Runs on every assignment, false included, so clearing the flag also updates the
                // show-error state.
                CalcShowErrorFlag();
            }
        }

        public bool HasShowErrorFlag { get; set; }

        public bool HasWarnings
        {
            get => _hasWarnings;
            set
            {
                SetProperty(ref _hasWarnings, value);
                OnPropertyChanged(nameof(HasWarnings));
                // The story line uses WarningMsg as it stands at this point, so set the message
                // before setting this flag.
                if (value)
                    Globals.TelemetryProxy.SendStoryLine("Creo_Project_Warning", 
                        $"warning: {WarningMsg}");

                CalcShowErrorFlag();
            }
        }



        public string Information { get; set; }

        public ObservableCollection<GTCreoLangId> InstalledLang { get; set; }

        public string InstallString
        {
            get => _installString;
            set
            {
                SetProperty(ref _installString, value);
                OnPropertyChanged(nameof(InstallString));
            }
        }

        public string InstallTargetFolder
        {
            get => _installTargetFolder;
            set
            {
                SetProperty(ref _installTargetFolder, value);
                OnPropertyChanged(nameof(InstallTargetFolder));
            }
        }

        public bool IsBorrowed
        {
            get => _isBorrowed;
            set
            {
                SetProperty(ref _isBorrowed, value);
                OnPropertyChanged(nameof(IsBorrowed));
            }
        }


        public GTCreoLangId Lang
        {
            get => _lang;
            set
            {
                SetProperty(ref _lang, value);
                OnPropertyChanged(nameof(Lang));
                // The constructor does not set _init, so a Lang assigned while it is still false
                // is never persisted.
                if (_init)
                {
                    // If the project has been collected, project stays null and nothing is saved.
                    Prj.TryGetTarget(out var project);
                    if (project != null)
                    {
                        // The enum is compared by its integer value as text. For example, with
                        // value 2 and OrigLang "2", the "txtLANGID" customization is removed. With
                        // OrigLang "1", it is added with "2".
                        if (string.Equals(((int)value).ToString(), OrigLang, StringComparison.OrdinalIgnoreCase))
                            UserContext.UserCustomization.RemoveUserCustomization(project.Id,
                                GTProjectType.Creo, "txtLANGID");
                        else
                            UserContext.UserCustomization.AddUserCustomization(project.Id,
                                GTProjectType.Creo,
                                "txtLANGID", ((int)value).ToString());
                    }
                }
            }
        }

        public GTYesNo LangIsSelectable { get; private set; }

        public bool LicCalc { get; set; }

        public bool GetUsedBy { get; set; }

        public GARDENOR.ViewModel.GTLicenseContextViewModel LicenseViewModel { get; set; }

        public string LicServers { get; private set; }

        public string Name { get; set; }

        public string NewVersion
        {
            get => _newVersion;
            set
            {
                SetProperty(ref _newVersion, value);
                OnPropertyChanged(nameof(NewVersion));
            }
        }


        /// <summary>
        /// Set only by the constructor. The Lang setter compares it against the numeric language
        /// code written as a string.
        /// </summary>
        public string OrigLang { get; }

        public string OrigProeStartKey { get; set; }


        public GTGenericConfigViewModel PrivateCproViewModel { get; private set; }

        /// <summary>
        /// Exposed as a weak reference, so the view model does not by itself keep the project
        /// alive.
        /// </summary>
        public WeakReference<GTCreoProject> Prj { get; }
        #endregion
    }
}
