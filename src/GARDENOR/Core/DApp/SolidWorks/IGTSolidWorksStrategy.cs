/*
 * Declares SolidWorks strategy operations in the same shape as IGTInventorStrategy, without its
 * read-only executable and registry version methods. It covers definitions, registry reading,
 * versions, directories and GTSolidWorksLang languages.
 */
#region Using Directives
using System.Collections.Generic;
using Shared.DApp.Generic;
using App_SolidWorks.DApp.SolidWorks.Enums;
#endregion

namespace GARDENOR.Core.DApp.SolidWorks;

#region Template
public interface IGTSolidWorksStrategy {
  #region Methods
  void ApplyLangValues();
  long ConvertToComparableVersion(string version);
  List<GTSolidWorksLang> GetAllLangs();
  long GetComparableVersion();
  string? GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  List<GTSolidWorksLang> GetInstalledLangs();
  string GetRelease();
  string GetVersion();
  IEnumerable<IGTAppDefinition> ReadRegistry();
  void SetByPath(string path);
  void SetDefinition(GTGenericSolidWorksAppDefinition d);
  #endregion
}
#endregion
