/*
 * Extends the app definition with a read-only release, a settable SolidWorks folder and an
 * executable lookup that may return null.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.SolidWorks;

#region Template
public interface IGTSolidWorksDefinition : IGTAppDefinition {
  #region Properties
  string Release { get; }
  string? SolidWorksFolder { get; set; }
  #endregion

  #region Methods
  string? GetExecFile();
  #endregion
}
#endregion
