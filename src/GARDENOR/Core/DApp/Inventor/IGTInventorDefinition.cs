/*
 * Extends the app definition with settable Inventor and common folder paths, a read-only release
 * and an executable lookup that may return null.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.Inventor;

#region Template
public interface IGTInventorDefinition : IGTAppDefinition {
  #region Properties
  string? CommonInvFolder { get; set; }
  string? InventorFolder { get; set; }
  string Release { get; }
  #endregion

  #region Methods
  string? GetExecFile();
  #endregion
}
#endregion
