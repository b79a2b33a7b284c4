/*
 * Extends an auto-project definition with install path, release and ship code strings, and
 * resolves the executable, which may be null, and the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.Schematics;

#region Template
public interface IGTSchematicsDefinition : IGTAutoProjectDefinition {
  #region Properties
    string InstallPath { get; }
    string SchematicsRelease { get; }
    string Shipcode { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
