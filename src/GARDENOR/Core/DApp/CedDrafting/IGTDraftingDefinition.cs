/*
 * Adds an optional path, software version and title to the definition contract, and inherits the
 * executable lookup from IGTCoCreateDefinition.
 */
#region Using Directives
using GARDENOR.Shared.DApp.Generic;
#endregion

namespace GARDENOR.Core.DApp.CedDrafting;

#region Template
public interface IGTDraftingDefinition : IGTCoCreateDefinition {
  #region Properties

  string? Path { get; set; }
  string? SoftwareVersion { get; set; }
  string? Title { get; set; }

  #endregion
}
#endregion
