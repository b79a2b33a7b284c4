/*
 * Holds the bindable state of one project option entry: either a single options file described by
 * a customization context, or a choose-key group that wraps such a file. Both public constructors
 * chain to a private one that stores the project weakly and creates empty collections, then fill
 * their own fields and call DoCustomization. The EnabledConfig and IsVisible setters record the
 * change, pass whether it happened to CheckIsEnabled or CheckIsVisible, and raise change
 * notification themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.ViewModel;
using Shared.DApp.Generic;
using Shared.Sync;
using Shared.ViewModel;
using Shared.Extensions;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.DApp.ViewModel {
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public sealed partial class GTProjectOptionsInfo : GTBindableBaseNoValidation, IDisposable {
        /// <summary>
        /// Enabled state captured at construction, before any later assignment to EnabledConfig.
        /// </summary>
        readonly bool _origEnabled;
        readonly WeakReference<IGTGenericProject> _prj;
        bool _enabledConfig;
        /// <summary>
        /// Gates SaveCustomization in the EnabledConfig setter; while it is false, changes to the
        /// enabled state are not saved.
        /// </summary>
        bool _init;
        bool _isVisible;
        ConcurrentBag<GTToolkitEntryViewModel> toolkitEntries;

        public GTProjectOptionsInfo(Creo.GTProjectOptionsCustomizationContext ctx, GTFileInfo fileInfo, IGTGenericProject prj,
            ObservableCollection<GTAddOnViewModel> names) : this(prj, names, ctx.Position)
        {
            FileInfo = fileInfo;
            // With a null fileInfo, FullName, FileName and Folder all stay null.
            FullName = fileInfo?.FullName;
            FileName = fileInfo?.Name;
            Folder = fileInfo?.DirectoryName;
            // An empty context display name falls back to the file name, which is itself null when
            // fileInfo is null.
            DisplayName = ctx.DisplayName.IsEmpty() ? FileName : ctx.DisplayName;
            Description = ctx.Description;
            SelectionName = ctx.SelectionName;
            IsSelectable = ctx.IsSelectable;
            IsReadOnly = ctx.IsDisabled;
            DefaultSelection = ctx.DefaultSelection;
            HasChooseKeys = ctx.HasChooseKeys;
            HasLicenses = ctx.HasLicenses;
            LicString = ctx.LicString;
            LicDisplayName = ctx.LicDisplayName;
            // A non-selectable entry always starts enabled. A selectable one starts enabled only
            // when DefaultSelection is true, so IsSelectable true with DefaultSelection false
            // gives false.
            _origEnabled = _enabledConfig = !IsSelectable || DefaultSelection;
            _isVisible = true;
            // Customization is applied only when a project is given.
            if (prj != null) DoCustomization();
        }

        public GTProjectOptionsInfo(IGTGenericProject prj, string chooseKey, GTProjectOptionsInfo file, int position)
            : this(prj, new ObservableCollection<GTAddOnViewModel>(), position)
        {
            ChooseKey = chooseKey;
            DisplayName = chooseKey;
            FullName = chooseKey;
            // A choose-key group is always selectable.
            IsSelectable = true;
            // The group starts enabled exactly when its wrapped file is selected by default.
            _origEnabled = _enabledConfig = file.DefaultSelection;
            AddFile(file);
            DoCustomization();
        }

        GTProjectOptionsInfo(IGTGenericProject prj, ObservableCollection<GTAddOnViewModel> names, int position)
        {
            // Held weakly so this view model does not keep the project alive.
            _prj = new WeakReference<IGTGenericProject>(prj);
            TkNames = names;
            Position = position;
            CproEntry = new List<GTPtcConfigOption>();
            Files = new List<GTProjectOptionsInfo>();
            // A concurrent bag, so toolkit entries can be added from several threads.
            ToolkitEntries = new ConcurrentBag<GTToolkitEntryViewModel>();
        }
        public string ChooseKey { get; set; }
        public string[] Content { get; set; }
        public List<GTPtcConfigOption> CproEntry { get; set; }
        public string CreoLicDisplayName { get; set; }
        public int DefaultCount { get; set; }
        public string DefaultList { get; set; }
        public bool DefaultSelection { get; set; }
        public int DefLayer { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public bool EnabledConfig {
            get => _enabledConfig;
            set {
                // Read-only entries ignore every assignment, without saving, checking or
                // notifying.
                if(IsReadOnly)
                    return;
                bool _state = SetProperty(ref _enabledConfig, value);
                // Saves only after initialization and only when SetProperty reports that the value
                // actually changed.
                if(_init && _state) {
                    SaveCustomization(value);
                }
                CheckIsEnabled(_state);
                // Raised on every accepted assignment, even when the value is unchanged.
                OnPropertyChanged(nameof(EnabledConfig));
            }
        }
        public int ErrorCount { get; set; }
        public string ErrorList { get; set; }
        public GTFileInfo FileInfo { get; }
        public string FileName { get; set; }
        public List<GTProjectOptionsInfo> Files { get; set; }
        public int FixedPathsCount { get; set; }
        public string Folder { get; set; }
        public string FullName { get; }
        public bool HasChooseKeys { get; set; }
        public bool HasLicenses { get; private set; }
        public bool IsReadOnly { get; set; }
        public bool IsSelectable { get; set; }
        public bool IsVisible {
            get => _isVisible;
            set {
                bool _state = SetProperty(ref _isVisible, value);
                // Unlike EnabledConfig, visibility changes are accepted even on read-only entries.
                CheckIsVisible(_state);
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        public string LicDisplayName { get; set; }
        public string LicString { get; set; }
        public int LineCount { get; set; }
        List<string> mapkeyCollisionList = new List<string>();
        public List<string> MapkeyCollision { get => mapkeyCollisionList; private set => mapkeyCollisionList = value; }
        int height;
        public int MapKeyCount { get => height; private set => height = value; }
        public int Position { get; set; }
        public int SearchPath { get; set; }
        public int SearchPathText { get; set; }
        public string SelectionName { get; set; }
        public ObservableCollection<GTAddOnViewModel> TkNames { get; private set; }
        public int ToolkitCount { get; private set; }
    }
}
