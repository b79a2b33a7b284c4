/*
 * Declares Inventor strategy operations: taking a generic definition or a path, reading registry
 * definitions, and reporting versions, release and directories. It also lists and applies
 * languages as GTInventorLang values.
 */
#region Using Directives
using System.Collections.Generic;
using Shared.DApp.Generic;
using App_Inventor.DApp.Inventor.Enums;
#endregion

namespace GARDENOR.Core.DApp.Inventor;

#region Template
public interface IGTInventorStrategy {
  #region Methods
  void ApplyLangValues();
  long ConvertToComparableVersion(string version);
  List<GTInventorLang> GetAllLangs();
  long GetComparableVersion();
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  List<GTInventorLang> GetInstalledLangs();
  /// <summary>
  /// Executable for read-only start; compare GARDENOR_USE_INVENTOR_READONLY.
  /// </summary>
  string GetReadOnlyExecFile();
  /// <summary>
  /// A registry version string is exposed separately from GetVersion and GetRelease, and
  /// ConvertToComparableVersion turns version strings into longs for numeric comparison.
  /// </summary>
  string GetRegistryVersion();
  string GetRelease();
  string GetVersion();
  IEnumerable<IGTAppDefinition> ReadRegistry();
  void SetByPath(string path);
  void SetDefinition(GTGenericInventorAppDefinition d);
  #endregion
}
#endregion
