/*
 * Describes one row of table TblSYSTEMINV as a set of settings, mostly GTYesNo flags plus paths
 * and enum-valued locations, behind the IGTInvSystemEnvs interface. Id is the key, and equality
 * and hashing go through it alone, so instances with the same Id count as the same entity whatever
 * their other values. StandardSystemEnvs carries NotMapped, so it is kept out of the table mapping
 * and must be filled by other code. The non-nullable strings start as null! and are expected to be
 * assigned before use.
 */
namespace Shared.DB.Model;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using App_Inventor.DApp.Inventor.Enums;

using Database.Model.Templates.System;
using Database.Model.System;

using Shared.Enums.SUT;

[Table("TblSYSTEMINV")]
[GTInvSystemEnvsAspect]
public sealed partial class GTTblInvSystemEnv : IGTInvSystemEnvs {

  /// <inheritdoc/>
  public override Boolean Equals(Object? obj) {
    // Matches any IGTInvSystemEnvs implementation, not only this class, and reads this side's Id
    // through AsInterface.
    if(obj is IGTInvSystemEnvs t) {
      // Only the keys are compared: two instances with Id 42 are equal even if ConfigPath differs,
      // and two instances still at the default Id 0 also compare equal.
      return this.AsInterface().Id.Equals(t.Id);
    }
    // A null argument fails the type pattern and lands here, as does any object that is not an
    // IGTInvSystemEnvs.
    return false;
  }

  /// <inheritdoc/>
  public override Int32 GetHashCode() {
    // Hashes the same Id that Equals compares, so equal instances share a hash code in sets and
    // dictionaries; changing Id after insertion into such a collection moves its bucket.
    return this.AsInterface().Id.GetHashCode();
  }

    /// <summary>
    /// Leaves every property at its default or initializer, so the two non-nullable strings stay
    /// null until set.
    /// </summary>
    public GTTblInvSystemEnv() {
    }
  /// <inheritdoc/>
  [Key]
  public               Int64                  Id                        { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelContentCenterLibs      { get; set; }
  /// <inheritdoc/>
  public               Int64                  SystemEnvId               { get; set; }

  /// <inheritdoc/>
  public               GTInvAddInLocation     AddInLocation             { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                CanSelectMode             { get; set; }
  /// <inheritdoc/>
  public               GTInvConfigFileLocation ConfigLocation            { get; set; }
  /// <inheritdoc/>
  public               String                 ConfigPath                { get; set; } = null!;
  /// <inheritdoc/>
  public               String                 ContentCenterDir          { get; set; } = null!;
  /// <inheritdoc/>
  public               GTYesNo                CopyAddIns                { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                CopyApplConfig            { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                CopyContentCenterLibs     { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                CopyCustomFile            { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                CopyPrjFile               { get; set; }
  /// <inheritdoc/>
  public               String?                Data                      { get; set; }
  /// <inheritdoc/>
  public               Int32?                 DefaultLicBorrowDuration  { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelAddInsDependent        { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelAddInsIndependent      { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelApplConfig             { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelCustomFile             { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                DelPrjFile                { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                EnableStopBatches         { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                FilterLang                { get; set; }
  /// <inheritdoc/>
  public               String?                InstallDir                { get; set; }
  /// <inheritdoc/>
  public               GTInventorLang         Lang                      { get; set; }
  /// <inheritdoc/>
  public               Int32?                 MaxLicBorrowDuration      { get; set; }
  /// <inheritdoc/>
  [NotMapped]
  public               IGTStandardSystemEnvs? StandardSystemEnvs        { get; set; }
  /// <inheritdoc/>
  public               String?                StartupFolder             { get; set; }
  /// <inheritdoc/>
  public               GTYesNo                SyncBeforeProjectStart    { get; set; }
  /// <inheritdoc/>
  public               GTInvConfigFileLocation UiLocation                { get; set; }
  /// <inheritdoc/>
  public               String?                UiPath                    { get; set; }
  /// <inheritdoc/>
  public               String?                UserApplConfig            { get; set; }
  /// <inheritdoc/>
  public               String?                UserConfigDir             { get; set; }
  /// <inheritdoc/>
  public               String?                UserCustomFile            { get; set; }
}
