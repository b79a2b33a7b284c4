/*
 * Declares a cloneable SolidWorks project configuration with directories, an optional external
 * start command and its arguments, version and language choices, and an int sort position.
 */
#region Using Directives

using System;
using App_SolidWorks.DApp.SolidWorks.Enums;
using Shared.Enums.SUT;
using Shared.DApp;

#endregion

namespace Database.Model.Templates.System;

#region Template

public interface IGTSwxProject
  : IGTProjectConfiguration,
    ICloneable {
  #region Properties

  string? Comment { get; set; }
  string? DataDir { get; set; }
  string? ExternStartCmd { get; set; }
  string? ExternStartCmdArgs { get; set; }
  /// <summary>
  /// FilterLang and SyncBeforeProjectStart are nullable shorts here, whereas IGTSwxSystemEnvs types
  /// the same-named settings as GTYesNo.
  /// </summary>
  short? FilterLang { get; set; }
  string? InstallDir { get; set; }
  GTSolidWorksLang Lang { get; set; }
  GTYesNo Pdm { get; set; }
  string? ProjectDir { get; set; }
  string? ProjectImage { get; set; }
  int SortPos { get; set; }
  string? StartupFolder { get; set; }
  short? SyncBeforeProjectStart { get; set; }
  int? UseExternStart { get; set; }
  GTSolidWorksVersion Version { get; set; }
  #endregion
}

#endregion
