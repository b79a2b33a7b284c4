/*
 * Extends an auto-project definition with read-only bin, resource, version, release and LiveLink
 * port strings, and resolves the executable, which may be null, plus the execution and install
 * directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.KeyShot;

#region Template
public interface IGTKeyShotDefinition : IGTAutoProjectDefinition {
  #region Properties
    string BinFolder { get; }
    string BinName { get; }
    string CurrentVersion { get; }
    string LiveLinkMaxPort { get; }
    string LiveLinkPort { get; }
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
