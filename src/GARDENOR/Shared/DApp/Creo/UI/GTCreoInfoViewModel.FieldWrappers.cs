/*
 * Gives the partial view model private properties that each read and write one backing field
 * directly, with no checks, conversion or change notification. A property's name often differs
 * from the field it reaches, so an assignment through one of these properties changes the field
 * named in its accessor, and code that reads that field sees the new value. No property touches
 * any other, so the order of calls does not matter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Api.Enums.SUT;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.ViewModel;
using GARDENOR.ViewModel;
using Shared.Enums.SUT;

namespace GARDENOR.Shared.DApp.Creo.UI
{
    public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
    {
        #region Field wrappers

        /// <summary>
        /// Title is backed by statusLabel, so setting a title replaces the status label text.
        /// </summary>
        private string Title
        {
            get => statusLabel;
            set => statusLabel = value;
        }

        /// <summary>
        /// Subtitle reads and writes installMessage.
        /// </summary>
        private string Subtitle
        {
            get => installMessage;
            set => installMessage = value;
        }

        private GTYesNo Confirmation
        {
            get => confirmation;
            set => confirmation = value;
        }

        private string Description
        {
            get => description;
            set => description = value;
        }

        private string Comment
        {
            get => comment;
            set => comment = value;
        }

        /// <summary>
        /// Remark is backed by configFileName; writing a remark overwrites that stored file name.
        /// </summary>
        private string Remark
        {
            get => configFileName;
            set => configFileName = value;
        }

        private List<string> Notes
        {
            get => notes;
            set => notes = value;
        }

        /// <summary>
        /// PrimaryConfig and SecondaryConfig reach cproConfig and csupConfig respectively.
        /// </summary>
        private GTGenericConfigViewModel PrimaryConfig
        {
            get => cproConfig;
            set => cproConfig = value;
        }

        private GTGenericConfigViewModel SecondaryConfig
        {
            get => csupConfig;
            set => csupConfig = value;
        }

        private bool IsActive
        {
            get => isActive;
            set => isActive = value;
        }

        /// <summary>
        /// Locale stores into licenseKey, so setting it replaces that key value.
        /// </summary>
        private string Locale
        {
            get => licenseKey;
            set => licenseKey = value;
        }

        private ObservableCollection<GTCreoLangId> Languages
        {
            get => availableLanguages;
            set => availableLanguages = value;
        }

        private GTYesNo Overwrite
        {
            get => yesNoChoice;
            set => yesNoChoice = value;
        }

        /// <summary>
        /// IsVisible returns and sets isCreating, so it follows that flag rather than a separate
        /// visibility field.
        /// </summary>
        private bool IsVisible
        {
            get => isCreating;
            set => isCreating = value;
        }

        private bool IsReadOnly
        {
            get => isReadOnly;
            set => isReadOnly = value;
        }

        private GTLicenseContextViewModel License
        {
            get => license;
            set => license = value;
        }

        private string FilePath
        {
            get => filePath;
            set => filePath = value;
        }

        private string ExportPath
        {
            get => exportPath;
            set => exportPath = value;
        }

        private string ConfigName
        {
            get => configName;
            set => configName = value;
        }

        /// <summary>
        /// Version is backed by lastErrorText, so writing a version replaces that error text.
        /// </summary>
        private string Version
        {
            get => lastErrorText;
            set => lastErrorText = value;
        }

        private GTGenericConfigViewModel ProjectConfig
        {
            get => proeConfig;
            set => proeConfig = value;
        }

        /// <summary>
        /// The project is held only through a WeakReference, so a caller must use TryGetTarget and
        /// handle the case where the project has already been collected; this property never
        /// creates or clears the reference.
        /// </summary>
        private WeakReference<GTCreoProject> Project
        {
            get => project;
            set => project = value;
        }

        /// <summary>
        /// StatusConfig, LayerConfig, DrawingConfig and SheetConfig map to cproDefaults,
        /// csupDefaults, cproOverrides and csupOverrides in that order.
        /// </summary>
        private GTGenericConfigViewModel StatusConfig
        {
            get => cproDefaults;
            set => cproDefaults = value;
        }

        private GTGenericConfigViewModel LayerConfig
        {
            get => csupDefaults;
            set => csupDefaults = value;
        }

        private GTGenericConfigViewModel DrawingConfig
        {
            get => cproOverrides;
            set => cproOverrides = value;
        }

        private GTGenericConfigViewModel SheetConfig
        {
            get => csupOverrides;
            set => csupOverrides = value;
        }

        private string Label
        {
            get => label;
            set => label = value;
        }

        private string Hint
        {
            get => hint;
            set => hint = value;
        }

        /// <summary>
        /// ToolConfig and ViewConfig reach pendingCpro and pendingCsup.
        /// </summary>
        private GTGenericConfigViewModel ToolConfig
        {
            get => pendingCpro;
            set => pendingCpro = value;
        }

        private GTGenericConfigViewModel ViewConfig
        {
            get => pendingCsup;
            set => pendingCsup = value;
        }

        /// <summary>
        /// The setter swaps the whole outer collection and raises nothing, so anything observing
        /// the old instance sees no change.
        /// </summary>
        private ObservableCollection<ObservableCollection<GTProjectOptionsInfo>> ProjectOptions
        {
            get => optionGroups;
            set => optionGroups = value;
        }

        #endregion
    }
}
