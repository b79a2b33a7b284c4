/*
 * Extends an auto-project definition with a read-only version and install path, and resolves the
 * executable, which may be null, and the execution and install directories.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.GeomagicDesignX;

#region Template
public interface IGTGeomagicDesignXDefinition : IGTAutoProjectDefinition {
  #region Properties
    string GeomagicDesignXVersion { get; }
    string? InstallPath { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  #endregion
}
#endregion
