/*
 * Extends an auto-project definition with an AutoCad install path and release, and resolves the
 * executable, which may be null, and the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.AutoCad;

#region Template
public interface IGTAutoCadDefinition : IGTAutoProjectDefinition {
  #region Properties
  string? InstallPath { get; set; }
  string? Release { get; set; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
