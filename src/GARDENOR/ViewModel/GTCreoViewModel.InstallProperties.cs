/*
 * Holds a Creo installation's settings as plain get/set properties, most of them yes/no switches,
 * together with per-property validation and a nullable credential expiry date. Validation runs
 * through the string indexer, which is queried by property name and returns either a translated
 * message or null. Error is constant, so errors only ever surface per property. Empty values never
 * produce an error, so the checked paths and the key may be left blank.
 */
using PostSharp.Patterns.Model;
using Shared.Extensions;
using GARDENOR.Shared.ViewModel;
using Database.Model.Templates;
using Database.Model.Templates.System;
using System;
using GARDENOR.Shared.DB.DTO;
using CreoApp.Install.Enum;

namespace GARDENOR.ViewModel;

public sealed partial class GTCreoViewModel : GTAbstractProjectViewModel<GTCreoToolTipViewModel>, IGTCreoSystemEnvs, Entities.Model.Templates.System.IGTHasCredentials
{
    public global::Shared.Enums.SUT.GTYesNo DelConfigUiInText { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DeleteConfVal { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DelMapkeysProInAltPath { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DelMapkeysProInHome { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DelMapkeysProInText { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DisplayCreoSel { get; set; }
    public Api.Enums.SUT.GTDisplayProjects DisplayInvalidProjects { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DisplayLangSel { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DoTaskKills { get; set; }
    public global::Shared.Enums.SUT.GTYesNo DupGroup { get; set; }
    public global::Shared.Enums.SUT.GTYesNo EnableStopBatches { get; set; }
    public global::Shared.Enums.SUT.GTYesNo EnableWfKeys { get; set; }

    /// <summary>
    /// Always empty, so no object-wide error is reported and every check lives in the indexer
    /// below.
    /// </summary>
    public override string Error => string.Empty;

    public Api.Enums.SUT.GTExtractMapkeysPro ExtractMapkeysPro { get; set; }
    public global::Shared.Enums.SUT.GTYesNo ExtractMapkeysSup { get; set; }
    public global::Shared.Enums.SUT.GTYesNo FilterCreoLang { get; set; }
    public string FreeDiskSpace { get; set; }
    public global::Shared.Enums.SUT.GTYesNo GetLicExtensions { get; set; }
    public global::Shared.Enums.SUT.GTYesNo GetUsedBy { get; set; }
    /// <summary>
    /// Typed as the same IGTCreoSystemEnvs interface this class implements.
    /// </summary>
    public IGTCreoSystemEnvs GlobalValues { get; set; }
    public global::Shared.Enums.SUT.GTYesNo GtfcAdmin { get; set; }
    public long Id { get; set; }
    public global::Shared.Enums.SUT.GTYesNo InstallDiagnosticTools { get; set; }
    public string InstallExecutionPath { get; set; }
    public global::Shared.Enums.SUT.GTYesNo InstallHelp { get; set; }
    public GTCreoInstallMethod InstallMethod { get; set; }
    public string InstallTargetFolder { get; set; }
    public global::Shared.Enums.SUT.GTYesNo InstallThumbnailViewer { get; set; }
    public GTCreoInstallType InstallType { get; set; }

    /// <summary>
    /// Each arm matches a property name plus a when guard; if the guard fails, the switch falls
    /// through to the null arm, meaning no error. Example: ProeStdKey "std.psf" or "" gives null,
    /// while "std.txt" gives the translated Validation_No_Valid_PsfKey text. EndsWith here is
    /// case-sensitive, so "STD.PSF" is reported too. The path arms share the ValidationNoValidPath
    /// message and differ only in the property tested. Names not listed, such as Lang, always yield
    /// null.
    /// </summary>
    public override string this[string columnName] => columnName switch
    {
        nameof(this.ProeStdKey) when !ProeStdKey.IsEmpty() && !ProeStdKey.EndsWith(".psf") =>
            global::Shared.i18n.GTLangUtil.GetTranslation("Validation_No_Valid_PsfKey"),

        nameof(this.ProeUserDir) when !ProeUserDir.IsEmpty() && !ProeUserDir.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.Data) when !Data.IsEmpty() && !Data.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.TrailDir) when !TrailDir.IsEmpty() && !TrailDir.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.PlotConfigDir) when !PlotConfigDir.IsEmpty() && !PlotConfigDir.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.PlotFileDir) when !PlotFileDir.IsEmpty() && !PlotFileDir.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.PtcWfRoot) when !PtcWfRoot.IsEmpty() && !PtcWfRoot.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        nameof(this.UserConfigDir) when !UserConfigDir.IsEmpty() && !UserConfigDir.IsValidPath() =>
            global::Shared.i18n.GTLangUtil.GetTranslation(ValidationNoValidPath),

        _ => null,
    };

    public Api.Enums.SUT.GTCreoLangId Lang { get; set; }

    #region Implements IGTHasCredentials

    /// <inheritdoc />
    public DateTime? MaxCredentialsEol
    {
        // Reads and writes the _maxCredentialsEol field directly, with no checks or notification,
        // so null is stored as given.
        get => _maxCredentialsEol;
        set => _maxCredentialsEol = value;
    }

    #endregion
}
