/*
 * A PostSharp instance-level aspect that adds the Inventor settings interface to an entity, so one
 * aspect object sits beside each target object. Its auto-properties implement the interface
 * members one to one. SetToDefault overwrites every one of those properties with fixed built-in
 * values and then returns the same instance, so a caller can reset and use the object in one
 * expression.
 */
using App_Inventor.DApp.Inventor.Enums;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;
using Shared.Enums.SUT;

namespace Database.Model.Templates.System;

/// <summary>
/// Introduces <see cref="IGTInvSystemEnvs"/> into the Inventor settings entity; the entity declares the columns, the
/// aspect adds the reset to the built-in defaults.
/// </summary>
[IntroduceInterface(typeof(IGTInvSystemEnvs))]
public class GTInvSystemEnvsAspect : InstanceLevelAspect, IGTInvSystemEnvs
{
    public long Id { get; set; }
    public long SystemEnvId { get; set; }
    /// <summary>
    /// SetToDefault sets this to null, so a defaulted template has no standard settings attached
    /// until something assigns them.
    /// </summary>
    public IGTStandardSystemEnvs? StandardSystemEnvs { get; set; }
    public GTInvAddInLocation AddInLocation { get; set; }
    public GTYesNo CanSelectMode { get; set; }
    public GTInvConfigFileLocation ConfigLocation { get; set; }
    public string? ConfigPath { get; set; }
    public string? ContentCenterDir { get; set; }
    public GTYesNo CopyAddIns { get; set; }
    public GTYesNo CopyApplConfig { get; set; }
    public GTYesNo CopyContentCenterLibs { get; set; }
    public GTYesNo CopyCustomFile { get; set; }
    public GTYesNo CopyPrjFile { get; set; }
    public string? Data { get; set; }
    /// <summary>
    /// This is nullable, and GTDatabaseExtensions.AsMilliseconds counts null as 0. A reset leaves
    /// the default duration null while the maximum gets 14.
    /// </summary>
    public int? DefaultLicBorrowDuration { get; set; }
    public GTYesNo DelAddInsDependent { get; set; }
    public GTYesNo DelAddInsIndependent { get; set; }
    public GTYesNo DelApplConfig { get; set; }
    public GTYesNo DelContentCenterLibs { get; set; }
    public GTYesNo DelCustomFile { get; set; }
    public GTYesNo DelPrjFile { get; set; }
    public GTYesNo EnableStopBatches { get; set; }
    public GTYesNo FilterLang { get; set; }
    public string? InstallDir { get; set; }
    public GTInventorLang Lang { get; set; }
    public int? MaxLicBorrowDuration { get; set; }
    public string? StartupFolder { get; set; }
    public GTYesNo SyncBeforeProjectStart { get; set; }
    public GTInvConfigFileLocation UiLocation { get; set; }
    public string? UiPath { get; set; }
    public string? UserApplConfig { get; set; }
    public string? UserConfigDir { get; set; }
    public string? UserCustomFile { get; set; }

    public IGTInvSystemEnvs SetToDefault()
    {
        // -1 marks a template that is no stored row and points at no system environment.
        this.Id = -1;
        this.SystemEnvId = -1;
        this.StandardSystemEnvs = null;
        this.AddInLocation = GTInvAddInLocation.Dependent;
        this.ConfigLocation = GTInvConfigFileLocation.Appdata;
        this.UiLocation = GTInvConfigFileLocation.Appdata;
        this.CanSelectMode = GTYesNo.No;
        // Chained assignment runs right to left, so CopyPrjFile is set first and every copy flag
        // ends up Yes. The delete flags on the next line follow the same pattern.
        this.CopyAddIns = this.CopyApplConfig = this.CopyContentCenterLibs = this.CopyCustomFile = this.CopyPrjFile = GTYesNo.Yes;
        this.DelAddInsDependent = this.DelAddInsIndependent = this.DelApplConfig = this.DelContentCenterLibs = this.DelCustomFile = this.DelPrjFile = GTYesNo.Yes;
        this.EnableStopBatches = GTYesNo.No;
        this.FilterLang = GTYesNo.Yes;
        this.SyncBeforeProjectStart = GTYesNo.No;
        // Lang is reset to the System member of GTInventorLang, not to one fixed language.
        this.Lang = GTInventorLang.System;
        this.DefaultLicBorrowDuration = null;
        this.MaxLicBorrowDuration = 14;
        // The path-like values are reset to empty strings, not to null, so after a reset they are
        // present but blank.
        this.ConfigPath = this.ContentCenterDir = this.Data = this.InstallDir = this.StartupFolder = string.Empty;
        this.UiPath = this.UserApplConfig = this.UserCustomFile = string.Empty;
        // This is a verbatim string, so the backslashes and the %…% variables are stored
        // literally; nothing is expanded here.
        this.UserConfigDir = @"%GARDENOR_ROOT_DIR%\userdata\%username%";
        return this;
    }
}
