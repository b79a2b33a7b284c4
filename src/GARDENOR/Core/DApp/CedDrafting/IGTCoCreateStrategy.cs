/*
 * Declares a strategy that takes a definition, reads definitions from the registry and returns
 * version, release and directory strings, with versions convertible to comparable longs. Unlike
 * the same-named interface in the CoCreate namespace, it has no language methods.
 */
using Shared.DApp.Generic;
using System.Collections.Generic;
#region Using Directives
#endregion

namespace GARDENOR.Core.DApp.CedDrafting;

#region Template
public interface IGTCoCreateStrategy {
  #region Methods

  long ConvertToComparableVersion(string version);
  long GetComparableVersion();
  string GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  string GetRelease();
  string GetVersion();
  IEnumerable<IGTAppDefinition> ReadRegistry();
  void SetDefinition(IGTCoCreateDefinition d);

  #endregion
}
#endregion
