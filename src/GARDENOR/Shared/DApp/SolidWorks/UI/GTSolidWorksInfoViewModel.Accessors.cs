#pragma warning disable IDE1006 // Naming Styles

using App_SolidWorks.DApp.SolidWorks.Enums;

using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;

using PostSharp.Patterns.Model;

using Shared.Enums.SUT;

using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace GARDENOR.Shared.DApp.SolidWorks.UI
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public partial class GTSolidWorksInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        /// <summary>
        /// Title is an alias of DataDirectory, so this writes the DataDirectory value, not a
        /// separate title field.
        /// </summary>
        void SetTitle(string value)
        {
            Title = value;
        }

        /// <summary>
        /// Reads InstallDirectory through the Subtitle alias, and SetSubtitle writes that same
        /// member.
        /// </summary>
        string GetSubtitle()
        {
            return Subtitle;
        }

        void SetSubtitle(string value)
        {
            Subtitle = value;
        }

        /// <summary>
        /// Note and Tooltip forward to DefaultConfigChangeDateText and
        /// DefaultConfigDestinationPath, so these four methods read and write those two strings.
        /// </summary>
        string GetNote()
        {
            return Note;
        }

        void SetNote(string value)
        {
            Note = value;
        }

        string GetTooltip()
        {
            return Tooltip;
        }

        void SetTooltip(string value)
        {
            Tooltip = value;
        }

        /// <summary>
        /// PrimaryConfig resolves to GlobalSldregConfigViewModel, so this pair reads and replaces
        /// that member.
        /// </summary>
        GTGenericConfigViewModel GetPrimaryConfig()
        {
            return PrimaryConfig;
        }

        void SetPrimaryConfig(GTGenericConfigViewModel value)
        {
            PrimaryConfig = value;
        }

        /// <summary>
        /// Label maps to LicenseServerList, so the text read and written here is the
        /// LicenseServerList string.
        /// </summary>
        string GetLabel()
        {
            return Label;
        }

        void SetLabel(string value)
        {
            Label = value;
        }

        /// <summary>
        /// SetLanguages replaces the whole InstalledLangList instance rather than editing its
        /// items.
        /// </summary>
        ObservableCollection<GTSolidWorksLang> GetLanguages()
        {
            return Languages;
        }

        void SetLanguages(ObservableCollection<GTSolidWorksLang> value)
        {
            Languages = value;
        }

        /// <summary>
        /// Two hops: LicenseViewModel2 forwards to LicenseViewModelCache, so both this getter and
        /// its setter end at LicenseViewModelCache.
        /// </summary>
        GTSolidWorksLicViewModel GetLicenseViewModel()
        {
            return LicenseViewModel2;
        }

        void SetLicenseViewModel(GTSolidWorksLicViewModel value)
        {
            LicenseViewModel2 = value;
        }

        /// <summary>
        /// Status and Message forward to PrivateSldregPath and PdmSldregPath, so these four methods
        /// carry those two strings.
        /// </summary>
        string GetStatus()
        {
            return Status;
        }

        void SetStatus(string value)
        {
            Status = value;
        }

        string GetMessage()
        {
            return Message;
        }

        void SetMessage(string value)
        {
            Message = value;
        }

        /// <summary>
        /// Hint maps to ProjectDirectory. Only a reader is written here, though the Hint alias
        /// itself has a setter.
        /// </summary>
        string GetHint()
        {
            return Hint;
        }

        /// <summary>
        /// ExportConfig and ImportConfig resolve to PrivateSldregConfigViewModel and
        /// PdmSldregConfigViewModel.
        /// </summary>
        GTGenericConfigViewModel GetExportConfig()
        {
            return ExportConfig;
        }

        void SetExportConfig(GTGenericConfigViewModel value)
        {
            ExportConfig = value;
        }

        GTGenericConfigViewModel GetImportConfig()
        {
            return ImportConfig;
        }

        void SetImportConfig(GTGenericConfigViewModel value)
        {
            ImportConfig = value;
        }

        /// <summary>
        /// Returns the WeakReference wrapper, reached through ProjectReference2 to
        /// ProjectReference, not the project itself. A caller must call TryGetTarget and handle a
        /// false result, because a weak reference does not keep the project alive.
        /// </summary>
        WeakReference<GTSolidWorksProject> GetProjectReference()
        {
            return ProjectReference2;
        }

        /// <summary>
        /// ReviewConfig resolves to ProjectSldregConfigViewModel.
        /// </summary>
        GTGenericConfigViewModel GetReviewConfig()
        {
            return ReviewConfig;
        }

        void SetReviewConfig(GTGenericConfigViewModel value)
        {
            ReviewConfig = value;
        }

        /// <summary>
        /// Summary maps to ProjectPathText.
        /// </summary>
        string GetSummary()
        {
            return Summary;
        }

        void SetSummary(string value)
        {
            Summary = value;
        }

        /// <summary>
        /// ArchiveConfig resolves to PrjPdmSldregConfigViewModel.
        /// </summary>
        GTGenericConfigViewModel GetArchiveConfig()
        {
            return ArchiveConfig;
        }

        void SetArchiveConfig(GTGenericConfigViewModel value)
        {
            ArchiveConfig = value;
        }

        /// <summary>
        /// ProjectOptionGroups maps to SelectableConfigPages, a collection whose items are
        /// themselves option collections. The setter swaps the outer collection as a whole.
        /// </summary>
        ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> GetProjectOptionGroups()
        {
            return ProjectOptionGroups;
        }

        void SetProjectOptionGroups(ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> value)
        {
            ProjectOptionGroups = value;
        }

        /// <summary>
        /// These accessors go straight to ProjectOptions2 and FilteredProjectOptions, with no
        /// further alias in between.
        /// </summary>
        ObservableCollection<GTProjectOptionsInfo> GetOptionList()
        {
            return ProjectOptions2;
        }

        void SetOptionList(ObservableCollection<GTProjectOptionsInfo> value)
        {
            ProjectOptions2 = value;
        }

        ObservableCollection<GTProjectOptionsInfo> GetOptionSet()
        {
            return FilteredProjectOptions;
        }

        void SetOptionSet(ObservableCollection<GTProjectOptionsInfo> value)
        {
            FilteredProjectOptions = value;
        }

        /// <summary>
        /// The config-map accessors work on ConfigMap and SecondaryConfigMap directly, and each
        /// setter replaces the whole string-keyed map.
        /// </summary>
        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetConfigByName()
        {
            return ConfigMap;
        }

        void SetConfigByName(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        {
            ConfigMap = value;
        }

        GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> GetConfigCache()
        {
            return SecondaryConfigMap;
        }

        void SetConfigCache(GTObservableConcurrentDictionary<string, GTGenericConfigViewModel> value)
        {
            SecondaryConfigMap = value;
        }

        /// <summary>
        /// GetDefaultConfig and SetDefaultConfig use ActiveConfig, while the fallback pair below
        /// uses SecondaryConfig.
        /// </summary>
        GTGenericConfigViewModel GetDefaultConfig()
        {
            return ActiveConfig;
        }

        void SetDefaultConfig(GTGenericConfigViewModel value)
        {
            ActiveConfig = value;
        }

        GTGenericConfigViewModel GetFallbackConfig()
        {
            return SecondaryConfig;
        }

        void SetFallbackConfig(GTGenericConfigViewModel value)
        {
            SecondaryConfig = value;
        }

        /// <summary>
        /// Alias block: each private property forwards both its getter and its setter to the named
        /// member, so reading or writing the alias reads or writes that target. ProjectOptions,
        /// AddOns, IsConfigured, IsBusy, YesNoOption, IsVisible and IsReadOnly have no Get/Set
        /// method in this file.
        /// </summary>
        GTProjectOptionsInfo ProjectOptions { get => ProjectOptionsInfo; set => ProjectOptionsInfo = value; }
        ObservableCollection<GTAddOnViewModel> AddOns { get => AddInNameList; set => AddInNameList = value; }
        string Title { get => DataDirectory; set => DataDirectory = value; }
        string Subtitle { get => InstallDirectory; set => InstallDirectory = value; }
        string Note { get => DefaultConfigChangeDateText; set => DefaultConfigChangeDateText = value; }
        string Tooltip { get => DefaultConfigDestinationPath; set => DefaultConfigDestinationPath = value; }
        GTGenericConfigViewModel PrimaryConfig { get => GlobalSldregConfigViewModel; set => GlobalSldregConfigViewModel = value; }
        /// <summary>
        /// The boolean aliases point at differently named flags: IsConfigured uses
        /// IsLicenseCalculated, IsBusy uses IsNameChanged, IsVisible uses IsProjectUsedBy and
        /// IsReadOnly uses IsPdmSldregLoaded. Check the target before relying on the alias name.
        /// </summary>
        bool IsConfigured { get => IsLicenseCalculated; set => IsLicenseCalculated = value; }
        string Label { get => LicenseServerList; set => LicenseServerList = value; }
        ObservableCollection<GTSolidWorksLang> Languages { get => InstalledLangList; set => InstalledLangList = value; }
        bool IsBusy { get => IsNameChanged; set => IsNameChanged = value; }
        /// <summary>
        /// YesNoOption carries a GTYesNo value stored in LangSelectableState.
        /// </summary>
        GTYesNo YesNoOption { get => LangSelectableState; set => LangSelectableState = value; }
        bool IsVisible { get => IsProjectUsedBy; set => IsProjectUsedBy = value; }
        bool IsReadOnly { get => IsPdmSldregLoaded; set => IsPdmSldregLoaded = value; }
        /// <summary>
        /// LicenseViewModel2 and ProjectReference2 are the middle hop of the two-step chains used
        /// by GetLicenseViewModel, SetLicenseViewModel and GetProjectReference.
        /// </summary>
        GTSolidWorksLicViewModel LicenseViewModel2 { get => LicenseViewModelCache; set => LicenseViewModelCache = value; }
        string Status { get => PrivateSldregPath; set => PrivateSldregPath = value; }
        string Message { get => PdmSldregPath; set => PdmSldregPath = value; }
        string Hint { get => ProjectDirectory; set => ProjectDirectory = value; }
        GTGenericConfigViewModel ExportConfig { get => PrivateSldregConfigViewModel; set => PrivateSldregConfigViewModel = value; }
        GTGenericConfigViewModel ImportConfig { get => PdmSldregConfigViewModel; set => PdmSldregConfigViewModel = value; }
        WeakReference<GTSolidWorksProject> ProjectReference2 { get => ProjectReference; set => ProjectReference = value; }
        GTGenericConfigViewModel ReviewConfig { get => ProjectSldregConfigViewModel; set => ProjectSldregConfigViewModel = value; }
        string Summary { get => ProjectPathText; set => ProjectPathText = value; }
        GTGenericConfigViewModel ArchiveConfig { get => PrjPdmSldregConfigViewModel; set => PrjPdmSldregConfigViewModel = value; }
        ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> ProjectOptionGroups { get => SelectableConfigPages; set => SelectableConfigPages = value; }
    }
}
