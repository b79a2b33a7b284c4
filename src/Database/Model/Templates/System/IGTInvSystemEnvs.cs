/*
 * Declares the settings for an Inventor system environment: nullable path strings, GTYesNo
 * switches and enum choices. It sits on top of the standard-environment, defaults, identifier and
 * system-environment contracts it inherits.
 */
#region Using Directives
using App_Inventor.DApp.Inventor.Enums;
using Shared.Enums.SUT;
#endregion

namespace Database.Model.Templates.System;

#region Template

public interface IGTInvSystemEnvs : IGTHasStandardSystemEnvs, IGTHasDefaults<IGTInvSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs {
  #region Properties

  GTInvAddInLocation AddInLocation { get; set; }
  GTYesNo CanSelectMode { get; set; }
  /// <summary>
  /// ConfigLocation is an enum paired with the nullable ConfigPath; UiLocation and UiPath below use
  /// the same enum type in the same pairing.
  /// </summary>
  GTInvConfigFileLocation ConfigLocation { get; set; }
  string? ConfigPath { get; set; }
  string? ContentCenterDir { get; set; }
  /// <summary>
  /// The Copy flags have Del counterparts further down for application config, custom file, project
  /// file and content center libraries, while add-in deletion is split into dependent and
  /// independent flags.
  /// </summary>
  GTYesNo CopyAddIns { get; set; }
  GTYesNo CopyApplConfig { get; set; }
  GTYesNo CopyContentCenterLibs { get; set; }
  GTYesNo CopyCustomFile { get; set; }
  GTYesNo CopyPrjFile { get; set; }
  string? Data { get; set; }
  /// <summary>
  /// Both borrow durations are nullable ints, so an unset value stays distinct from zero.
  /// </summary>
  int? DefaultLicBorrowDuration { get; set; }
  GTYesNo DelAddInsDependent { get; set; }
  GTYesNo DelAddInsIndependent { get; set; }
  GTYesNo DelApplConfig { get; set; }
  GTYesNo DelContentCenterLibs { get; set; }
  GTYesNo DelCustomFile { get; set; }
  GTYesNo DelPrjFile { get; set; }
  GTYesNo EnableStopBatches { get; set; }
  GTYesNo FilterLang { get; set; }
  string? InstallDir { get; set; }
  GTInventorLang Lang { get; set; }
  int? MaxLicBorrowDuration { get; set; }
  string? StartupFolder { get; set; }
  GTYesNo SyncBeforeProjectStart { get; set; }
  GTInvConfigFileLocation UiLocation { get; set; }
  string? UiPath { get; set; }
  string? UserApplConfig { get; set; }
  string? UserConfigDir { get; set; }
  string? UserCustomFile { get; set; }

  #endregion
}

#endregion
