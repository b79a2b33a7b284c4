/*
 * Holds the report-related state of a project options view model: toolkit entries, a lock-guarded
 * add-on collection, key and value inputs, version strings, report progress and the provider URL.
 * Four count properties each rescan the add-on collection under a lock on that collection and
 * group entries by their FileTypeName, so their results follow the collection's current contents
 * rather than stored numbers. EnabledConfig ties ProviderToUse to the Configs collection through
 * ConfigExists, which logs warnings when the lookup throws. Most other members are plain
 * field-backed properties.
 */
using CommunityToolkit.Mvvm.Input;
using GARDENOR.Clients;
using GARDENOR.Clients.Application;
using GARDENOR.Clients.Deploy;
using GARDENOR.ViewModel;
using NLog;
using PostSharp.Patterns.Model;
using Shared.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GARDENOR.Shared.DApp.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTProjectOptionsInfo : GTBindableBaseNoValidation, IDisposable
    {

        /// <summary>
        /// A ConcurrentBag gives unordered storage that several threads can add to without extra
        /// locking.
        /// </summary>
        private ConcurrentBag<GTToolkitEntryViewModel> toolkitEntries;

        public ConcurrentBag<GTToolkitEntryViewModel> ToolkitEntries
        {
            get
            {
                return toolkitEntries;
            }
            set
            {
                toolkitEntries = value;
            }
        }

        /// <summary>
        /// Backing field for ToolkitEntryCount; it starts at 0 and changes only through that
        /// setter.
        /// </summary>
        private int index = 0;
        public int ToolkitEntryCount
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        
        /// <summary>
        /// AddOns and the four count getters all lock on the object held in this field, so it must
        /// refer to a collection before any of them runs, because a lock needs a non-null object.
        /// </summary>
        private ObservableCollection<GTAddOnViewModel> addOns;
        public ObservableCollection<GTAddOnViewModel> AddOns
        {
            get
            {
                lock (addOns)
                {
                    return addOns;
                }
            }
            set
            {
                lock (addOns)
                {
                    addOns = value;
                }
            }
        }

        /// <summary>
        /// Each instance starts with its own key from GT_ChooseKey.GetRandomKey, assigned when the
        /// object is constructed.
        /// </summary>
        private string _ChooseKey = GT_ChooseKey.GetRandomKey();
        public string ChooseKey
        {
            get
            {
                return _ChooseKey;
            }
            set
            {
                _ChooseKey = value;
            }
        }

        private string _NewKey = "";
        public string NewKey
        {
            get
            {
                return _NewKey;
            }
            set
            {
                _NewKey = value;
            }
        }

        private string _NewValue = "";
        public string NewValue
        {
            get
            {
                return _NewValue;
            }
            set
            {
                _NewValue = value;
            }
        }

        /// <summary>
        /// Keeps the last result of the AddOnsCount getter. The getter never reads it, so a value
        /// written through the setter is replaced on the next read.
        /// </summary>
        private int _AddOnsCount = -1;
        public int AddOnsCount
        {
            get
            {
                // Reading any of the four counts raises this flag as a side effect, before the
                // scan.
                _AppearanceAddOnSChanged = true;
                lock (addOns)
                {
                    int count = 0;
                    // Counts the add-ons that none of the other three counts cover and that are
                    // not KEY. For example, the FileTypeNames PROJECTS, SETTINGS, PLUGIN and KEY,
                    // plus a blank name and a null entry, give 1 here, 1 for ToolkitsCount, 1 for
                    // SettingsCount and 0 for RepositoryCount.
                    foreach(var aop in addOns)
                    {
                        if (aop == null)
                            continue;

                        if (String.IsNullOrWhiteSpace(aop.FileTypeName))
                            continue;

                        // Matches are exact and case-sensitive, so an add-on typed "projects" is
                        // counted here and not in ToolkitsCount.
                        if (aop.FileTypeName == "PROJECTS")
                            continue;

                        if (aop.FileTypeName == "REPOSITORIES")
                            continue;

                        if (aop.FileTypeName == "SETTINGS")
                            continue;

                        if (aop.FileTypeName == "KEY")
                            continue;

                        count = count + 1;
                    }

                    _AddOnsCount = count;

                    return count;
                }
            }
            set
            {
                _AddOnsCount = value;
            }
        }

        private int _ToolkitsCount = -1;
        public int ToolkitsCount
        {
            get
            {
                _AppearanceAddOnSChanged = true;
                lock (addOns)
                {
                    int count = 0;
                    foreach (var aop in addOns)
                    {
                        if (aop == null)
                            continue;

                        if (String.IsNullOrWhiteSpace(aop.FileTypeName))
                            continue;

                        // Only entries whose type is exactly PROJECTS count as toolkits; null and
                        // blank types are already skipped above.
                        if (aop.FileTypeName != "PROJECTS")
                            continue;

                        count = count + 1;
                    }

                    _ToolkitsCount = count;

                    return count;
                }
            }
            set
            {
                _ToolkitsCount = value;
            }
        }

        private int _SettingCount = -1;
        public int SettingsCount
        {
            get
            {
                _AppearanceAddOnSChanged = true;
                lock (addOns)
                {
                    int count = 0;
                    foreach (var aop in addOns)
                    {
                        if (aop == null)
                            continue;

                        if (String.IsNullOrWhiteSpace(aop.FileTypeName))
                            continue;

                        // Only entries whose type is exactly SETTINGS are counted.
                        if (aop.FileTypeName != "SETTINGS")
                            continue;

                        count = count + 1;
                    }

                    _SettingCount = count;

                    return count;
                }
            }
            set
            {
                _SettingCount = value;
            }
        }

        private int _RepositoryCount = -1;
        public int RepositoryCount
        {
            get
            {
                _AppearanceAddOnSChanged = true;
                lock (addOns)
                {
                    int count = 0;
                    foreach (var aop in addOns)
                    {
                        if (aop == null)
                            continue;

                        if (String.IsNullOrWhiteSpace(aop.FileTypeName))
                            continue;

                        // Only entries whose type is exactly REPOSITORIES are counted.
                        if (aop.FileTypeName != "REPOSITORIES")
                            continue;

                        count = count + 1;
                    }

                    _RepositoryCount = count;

                    return count;
                }
            }
            set
            {
                _RepositoryCount = value;
            }
        }

        private bool _EnabledConfig;

        /// <summary>
        /// Read-only and recomputed on every read: it is false when ProviderToUse is null, empty or
        /// whitespace, and otherwise takes the result of ConfigExists. The field only keeps the
        /// last answer.
        /// </summary>
        public bool EnabledConfig
        {
            get
            {
                _EnabledConfig = (!String.IsNullOrWhiteSpace(ProviderToUse) && ConfigExists(ProviderToUse));

                return _EnabledConfig;
            }
        }

        /// <summary>
        /// Returns true at once when any config in Configs already reports EnabledConfig, whatever
        /// the provider.
        /// </summary>
        private bool ConfigExists(string uri)
        {
            if (Configs.Any(x => x.EnabledConfig))
                return true;

            try
            {
                // The match compares against ProviderToUse, not the uri parameter; uri only
                // appears in the failure message below. With RemoteUrl values "a" and "b" and
                // ProviderToUse "b", one entry matches and the method returns true.
                var providerConfig = Configs.Where(s => s.RemoteUrl == ProviderToUse);

                // This return ends the method on both a match and a miss, so a plain miss returns
                // false without logging.
                return providerConfig != null && providerConfig.Any() && providerConfig.Count() > 0 && providerConfig.First() != null;
            }
            catch (Exception ex)
            {
                // Only an exception during the lookup reaches here. Its message is logged, and
                // control then falls through to the failure warning and a false result.
                GT_DataProviders.Log(LogLevel.Warn, ex.Message);
            }

            GT_DataProviders.Log(LogLevel.Warn, "GT_DataProviders_Config_Exists FAILED for URL: " + uri);

            return false;
        }

        /// <summary>
        /// Has no default value, so it stays null until it is assigned.
        /// </summary>
        private List<string> _BrowserTableNames;
        public List<string> BrowserTableNames
        {
            get
            {
                return _BrowserTableNames;
            }
            set
            {
                _BrowserTableNames = value;
            }
        }

        private string _ToolKitHeader;
        public string ToolKitHeader
        {
            get
            {
                return _ToolKitHeader;
            }
            set
            {
                _ToolKitHeader = value;
            }
        }

        /// <summary>
        /// This is an int rather than a bool, and it is set and read as a plain number with no
        /// range checks here.
        /// </summary>
        private int _IsProducingReport;
        public int IsProducingReport
        {
            get
            {
                return _IsProducingReport;
            }
            set
            {
                _IsProducingReport = value;
            }
        }

        private int _ProgressValue;
        public int ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
            }
        }

        private string _PublishedVersion;

        public string PublishedVersion
        {
            get
            {
                return _PublishedVersion;
            }
            set
            {
                _PublishedVersion = value;
            }
        }

        private string _CheckedInVersion;

        public string CheckedInVersion
        {
            get
            {
                return _CheckedInVersion;
            }
            set
            {
                _CheckedInVersion = value;
            }
        }

        private string _ProviderToUse;
        #region Configs
        /// <summary>
        /// Changing this value changes EnabledConfig on its next read, because that getter
        /// recomputes from it.
        /// </summary>
        public string ProviderToUse
        {
            get
            {
                return _ProviderToUse;
            }
            set
            {
                _ProviderToUse = value;
            }
        }
        #endregion

        /// <summary>
        /// A plain status string with no default value; nothing here sets it except its setter.
        /// </summary>
        private string _FindPublishedVersionStatus;
        public string FindPublishedVersionStatus
        {
            get
            {
                return _FindPublishedVersionStatus;
            }
            set
            {
                _FindPublishedVersionStatus = value;
            }
        }
    }
}
