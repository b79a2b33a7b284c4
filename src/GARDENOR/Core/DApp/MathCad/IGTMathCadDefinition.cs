/*
 * Extends an auto-project definition with a non-null install path and resolves the executable,
 * which may be null, plus the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.MathCad;

#region Template
public interface IGTMathCadDefinition : IGTAutoProjectDefinition {
  #region Properties
    string InstallPath { get; }
  #endregion

  #region Methuds
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
