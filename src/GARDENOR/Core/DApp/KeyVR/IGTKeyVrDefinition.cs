/*
 * Extends an auto-project definition with read-only bin, resource, version, release and install
 * directory strings, alongside methods that resolve the executable and directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.KeyVR;

#region Template
public interface IGTKeyVrDefinition : IGTAutoProjectDefinition {
  #region Properties
    string BinFolder { get; }
    string BinName { get; }
    string CurrentVersion { get; }
    string InstallDir { get; }
    string Release { get; }
    string ResourceFolder { get; }
    string Resources { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
