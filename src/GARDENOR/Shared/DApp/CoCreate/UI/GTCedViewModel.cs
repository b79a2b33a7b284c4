/*
 * Holds system environment settings: directory paths, yes/no switches, license borrow and server
 * values, and language choices. Eight path properties are checked through the string indexer,
 * which returns a translated message for a non-empty value that fails IsValidPath. One shared
 * command takes a property name as its parameter and calls the matching Change method for that
 * path. The NotifyPropertyChanged aspect on the class raises change notifications for these
 * settings, so bound views refresh when they are assigned.
 */
using PostSharp.Patterns.Model;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using NLog;
using Shared.Enums.SUT;
using App_CED.DApp.CoCreate.Enum;
using AutoMapper;
using GARDENOR.Shared.DApp.CoCreate.UI.ToolTips;
using Shared.Extensions;
using Shared.i18n;
using Shared.DB.DTO;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed partial class GTCedViewModel
    : GTAbstractProjectViewModel<GTCedToolTipViewModel>,
        IGTCedSystemEnvs
{
    /// <summary>
    /// Resource key used by every path case in the indexer, so each invalid path shows the same
    /// translated message.
    /// </summary>
    private const string ValidationNoValidPath = "Validation_No_Valid_Path";

    #region IGTCedSystemEnvs Members ...

    public GTYesNo AllowInteraction { get; set; }

    public int? DefaultLicBorrowDuration { get; set; }

    public GTYesNo DelDefaultSettings { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so string operations on it work before
        /// anything is assigned.
        /// </summary>
        public string DelFiles
    {
        get;
        set;
        } = string.Empty;

        /// <summary>
        /// Starts as an empty collection, so a view can bind to it and add items without a null
        /// check.
        /// </summary>
        public ObservableCollection<GTCedDelItem> DelFilesCollection
    {
        get;
        set;
    } = [];

        public GTYesNo DelPlotDefs { get; set; }

        public GTYesNo DelSolidPowerDir { get; set; }

        public GTYesNo DisplayLangSel { get; set; }

        /// <summary>
        /// The object-level error is always empty; the only validation messages come from the
        /// indexer, one per property.
        /// </summary>
        public override string Error => string.Empty;

        public GTYesNo FilterLang { get; set; }

        public GTYesNo GetUsedBy { get; set; }

        public IGTCedSystemEnvs GlobalValues { get; set; }

        public GTYesNo HpglPlotten { get; set; }

        public long Id { get; set; }

        public string InstallDir { get; set; }

    /// <summary>
    /// Gets the error for the property named by columnName, or null when it is valid. An empty path
    /// counts as valid, so a field may be left blank. For example, InstallDir set to an empty
    /// string gives null, while a non-empty InstallDir that IsValidPath rejects gives the
    /// translated message.
    /// </summary>
    public override string this[string columnName] {
        get { 
            string result;
            switch (columnName) {
            // Each case string must equal the property name exactly. If a property is renamed
            // without updating its case, the name falls to the default branch and is never
            // validated.
            case "WorkDir":
                result = !this.WorkDir.IsEmpty() && !this.WorkDir.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "InstallDir":
                result = !this.InstallDir.IsEmpty() && !this.InstallDir.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "UserDir":
                result = !this.UserDir.IsEmpty() && !this.UserDir.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "TsProDir":
                result = !this.TsProDir.IsEmpty() && !this.TsProDir.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "SolidPowerParts":
                result = !this.SolidPowerParts.IsEmpty() && !this.SolidPowerParts.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "WmdtDir":
                result = !this.WmdtDir.IsEmpty() && !this.WmdtDir.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "WmdtDirCustom":
                result = !this.WmdtDirCustom.IsEmpty() && !this.WmdtDirCustom.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            case "WgmHome":
                result = !this.WgmHome.IsEmpty() && !this.WgmHome.IsValidPath()
                             ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                             : null;
                break;
            // Names that are not path properties, such as Lang or LicenseServer, are never
            // flagged.
            default:
                result = null;
                break;
            }

            return result;
      }
    }

        public string JavaHome { get; set; }

        /// <summary>
        /// Defaults to "en-en" when no other language has been assigned.
        /// </summary>
        public string Lang { get; set; } = "en-en";

        public string LicenseServer { get; set; }

        public int? MaxLicBorrowDuration { get; set; }

        public string PlotFile { get; set; }

        /// <summary>
        /// Starts empty; the entries shown for language selection are whatever is added later.
        /// </summary>
        public ObservableCollection<string> SelectableLangs { get; set; } = [];

        public GTYesNo ShowLics { get; set; }

        public string SolidPowerParts { get; set; }

        public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

        public GTYesNo StoreLayoutFile { get; set; }

        public GTYesNo SyncBeforeProjectStart { get; set; }

        public long SystemEnvId { get; set; }
        
        /// <summary>
        /// Created on the first read of TextBoxButtonCmdWithParameter and reused after that.
        /// </summary>
        private GTSimpleCommand _txTBoxButtonCmdWithParameter;

        public ICommand TextBoxButtonCmdWithParameter {
            get {
              // The ??= builds the command only once, so every binding that reads the property
              // gets the same instance.
              _ = this._txTBoxButtonCmdWithParameter ??= new GTSimpleCommand {
                    CanExecuteDelegate = _ => true,
                    ExecuteDelegate = x => {
                        // A parameter that is null or not a string does nothing.
                        if (x is not string parameter) return;

                        // The parameter names match the indexer's case names, so each button maps
                        // to one path property. Any other string falls to the default branch and
                        // does nothing.
                        switch (parameter) {
                        case "InstallDir":
                            this.ChangeInstallDir();
                        break;
                        case "WorkDir":
                            this.ChangeWorkDir();
                            break;
                        case "UserDir":
                            this.ChangeUserDir();
                            break;
                        case "TsProDir":
                            this.ChangeTsProDir();
                            break;
                        case "SolidPowerParts":
                            this.ChangeSolidPowerParts();
                            break;
                        case "WmdtDir":
                            this.ChangeWmdtDir();
                            break;
                        case "WmdtDirCustom":
                            this.ChangeWmdtDirCustom();
                            break;
                        case "WgmHome":
                            this.ChangeWgmHome();
                            break;
                        default:
                            break;
                        }
                    },
                };

                // Returns the cached instance whether it was just created or built on an earlier
                // read.
                return this._txTBoxButtonCmdWithParameter;
            }
        }
        
        public string TimeoutLicServer { get; set; }

        public string TsProDir { get; set; }


    #endregion IGTCedSystemEnvs Members ...
}
