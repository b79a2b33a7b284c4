/*
 * Extends an auto-project definition with a read-only executable, version and install path, and
 * methods that resolve the executable file and the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.Illustrate;

#region Template
public interface IGTIllustrateDefinition : IGTAutoProjectDefinition {
  #region Properties

  string? Executable { get; }
    string IllustrateVersion { get; }
    string? InstallPath { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
