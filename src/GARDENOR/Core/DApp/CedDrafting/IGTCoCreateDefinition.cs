/*
 * Adds a non-null executable file lookup to the generic app definition contract.
 */
#region Using Directives
using Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.CedDrafting;

#region Template
public interface IGTCoCreateDefinition : IGTAppDefinition {
  #region Methods
  string GetExecFile();
  #endregion
}
#endregion
