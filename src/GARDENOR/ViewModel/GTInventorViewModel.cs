/*
 * Holds one project's Inventor settings as bindable properties, checks three path properties
 * through a column-name indexer, and sends one parameterized command to a per-field change method.
 * The indexer gives a translated message only when a path is non-empty and fails the path check,
 * so an empty field counts as valid. The command is built on first access and cached in its field,
 * so every binding that reads it shares one instance.
 */
using System.Windows.Input;
using App_Inventor.DApp.Inventor.Enums;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.DApp.Inventor.UI.ToolTips;
using GARDENOR.Shared.ViewModel;
using Database.Model.Templates.System;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.ViewModel;

namespace GARDENOR.ViewModel;

/// <summary>
///     View model of Inventor application settings.
/// </summary>
[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public sealed partial class GTInventorViewModel
    : GTAbstractProjectViewModel<GTInventorToolTipViewModel>, IGTInvSystemEnvs, IGTHasStandardSystemEnvs,
        IGTHasDefaults<IGTInvSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs
{
    #region Fields

    /// <summary>
    /// TextBoxButtonCmdWithParameter with parameter.
    /// </summary>
    private GTSimpleCommand _txTBoxButtonCmdWithParameter;


    /// <summary>
    ///     Constant for <c>Validation_No_Valid_Path</c> Translation.
    /// </summary>
    private const string ValidationNoValidPath = "Validation_No_Valid_Path";

    #endregion


    #region Properties

    public GTInvAddInLocation AddInLocation { get; set; }

    public GTYesNo CanSelectMode { get; set; }

    public GTInvConfigFileLocation ConfigLocation { get; set; }

    public string ConfigPath { get; set; }

    public string ContentCenterDir { get; set; }

    public GTYesNo CopyAddIns { get; set; }

    public GTYesNo CopyApplConfig { get; set; }

    public GTYesNo CopyContentCenterLibs { get; set; }

    public GTYesNo CopyCustomFile { get; set; }

    public GTYesNo CopyPrjFile { get; set; }

    public string Data { get; set; }
    
    public int? DefaultLicBorrowDuration { get; set; }

    public GTYesNo DelAddInsDependent { get; set; }

    public GTYesNo DelAddInsIndependent { get; set; }

    public GTYesNo DelApplConfig { get; set; }

    public GTYesNo DelContentCenterLibs { get; set; }

    public GTYesNo DelCustomFile { get; set; }

    public GTYesNo DelPrjFile { get; set; }

    public GTYesNo EnableStopBatches { get; set; }

    /// <summary>
    /// Always returns default, which is null for a string, so no error is reported for the object
    /// as a whole; errors are reported per property through the indexer below.
    /// </summary>
    public override string Error => default;

    public GTYesNo FilterLang { get; set; }

    public IGTInvSystemEnvs GlobalValues { get; set; }

    public long Id { get; set; }

    public string InstallDir { get; set; }

    public override string this[string columnName]
    {
        get
        {
            // Only InstallDir, ConfigPath and UiPath are checked; any other column name, including
            // the other path-like properties, falls to default and reports no error.
            switch (columnName)
            {
                case "InstallDir":
                    // A value that IsEmpty accepts skips the path check, so a cleared field shows
                    // no message; only a non-empty value failing IsValidPath gets the translated
                    // ValidationNoValidPath text.
                    return !InstallDir.IsEmpty() && !InstallDir.IsValidPath()
                        ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                        : null;
                case "ConfigPath":
                    return !ConfigPath.IsEmpty() && !ConfigPath.IsValidPath()
                        ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                        : null;
                case "UiPath":
                    return !UiPath.IsEmpty() && !UiPath.IsValidPath()
                        ? GTLangUtil.GetTranslation(ValidationNoValidPath)
                        : null;
                default:
                    return null;
            }
        }
    }

    public GTInventorLang Lang { get; set; }

    public int? MaxLicBorrowDuration { get; set; }

    public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }

    public string StartupFolder { get; set; }

    public GTYesNo SyncBeforeProjectStart { get; set; }

    public long SystemEnvId { get; set; }

    /// <summary>
    /// CanExecuteDelegate always returns true, so the button is never disabled, and ??= builds the
    /// command only when the field is still null.
    /// </summary>
    public ICommand TextBoxButtonCmdWithParameter =>
        _txTBoxButtonCmdWithParameter ??= new GTSimpleCommand
        {
            CanExecuteDelegate = _ => true,
            ExecuteDelegate = x =>
            {
                // The parameter is matched against string constants, so a non-string or unknown
                // parameter does nothing; the keys are not all property names, for example
                // "ConfigFileLocation" runs ChangeConfigPath and "UiFileLocation" runs
                // ChangeUiPath.
                switch (x)
                {
                    case "InstallDir":
                        ChangeInstallDir();

                        break;
                    case "StartupDir":
                        ChangeStartupDir();

                        break;
                    case "DataDir":
                        ChangeDataDir();

                        break;
                    case "UserConfigDir":
                        ChangeUserConfigDir();

                        break;
                    case "ConfigFileLocation":
                        ChangeConfigPath();

                        break;
                    case "UiFileLocation":
                        ChangeUiPath();

                        break;
                    case "ContentCenterDir":
                        ChangeContentCenterDir();

                        break;
                }
            }
        };

    public GTInvConfigFileLocation UiLocation { get; set; }

    #endregion
}
