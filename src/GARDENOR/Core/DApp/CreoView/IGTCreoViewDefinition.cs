/*
 * Extends an auto-project definition with a read-only install path and methods that resolve the
 * executable and the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.CreoView;

#region Template
public interface IGTCreoViewDefinition : IGTAutoProjectDefinition {
  #region Properties
    string? InstallPath { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
