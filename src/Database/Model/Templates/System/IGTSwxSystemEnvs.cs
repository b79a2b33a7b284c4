/*
 * Declares SolidWorks system environment settings on top of the shared system environment,
 * defaults, identifier and standard-environment contracts.
 */
#region Using Directives

using App_SolidWorks.DApp.SolidWorks.Enums;
using Shared.Enums.SUT;

#endregion

namespace Database.Model.Templates.System;

#region Template

public interface IGTSwxSystemEnvs : IGTSystemEnvs, IGTHasDefaults<IGTSwxSystemEnvs>, IGTHasIdentifier, IGTHasStandardSystemEnvs {
  #region Properties

  GTYesNo CopySldReg { get; set; }
  string? Data { get; set; }
  /// <summary>
  /// DefaultLicBorrowDuration is a nullable string while MaxLicBorrowDuration is a nullable int; in
  /// IGTInvSystemEnvs both are nullable ints.
  /// </summary>
  string? DefaultLicBorrowDuration { get; set; }
  GTYesNo DelConfigCurrentUser { get; set; }
  GTYesNo EnableStopBatches { get; set; }
  GTYesNo FilterLang { get; set; }
  GTYesNo GetUsedBy { get; set; }
  string InstallDir { get; set; }
  GTSolidWorksLang Lang { get; set; }
  int? MaxLicBorrowDuration { get; set; }
  GTYesNo ShowLics { get; set; }
  string? StartupFolder { get; set; } 
  GTYesNo SyncBeforeProjectStart { get; set; }
  int? TimeoutFlexNetServer { get; set; }
  string? UserConfigDir { get; set; }
  string? UserConfigSldreg { get; set; }

  #endregion
}

#endregion
