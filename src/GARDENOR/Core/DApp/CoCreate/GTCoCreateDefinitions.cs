/*
 * Groups the CoCreate contracts. A base definition supplies an executable lookup, and Drafting and
 * Modeling definitions extend it with descriptive strings. A strategy reads registry definitions,
 * reports versions and directories, and handles languages.
 */
#region Using Directives

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp;
using Shared.DApp.Generic;

#endregion

namespace GARDENOR.Core.DApp.CoCreate;

#region Template
public interface IGTCoCreateDefinition : IGTAppDefinition {
  #region Methods
  string GetExecFile();
  #endregion
}
#endregion

#region Template
/// <summary>
/// Beyond the version and directory methods, this strategy lists all and installed languages as
/// strings and applies language values given corpDir and siteDir.
/// </summary>
public interface IGTCoCreateStrategy {
  #region Methods
  void ApplyLangValues(string corpDir, string siteDir);
  long ConvertToComparableVersion(string version);
  List<string> GetAllLangs();
  long GetComparableVersion();
  string GetExecFile();
  string GetExecutionDir();
  string GetInstallDir();
  List<string> GetInstalledLangs();
  string GetRelease();
  string GetVersion();
  IEnumerable<IGTAppDefinition> ReadRegistry();
  void SetDefinition(IGTCoCreateDefinition d);
  #endregion
}
#endregion

#region Template
public interface IGTDraftingDefinition : IGTCoCreateDefinition {
  #region Properties

  string? Path { get; set; }
  string? SoftwareVersion { get; set; }
  string? Title { get; set; }

  #endregion
}
#endregion

#region Template
/// <summary>
/// The Modeling definition carries more optional strings than the Drafting one, among them
/// ConfigLang, LicServer, InstallType and PathName.
/// </summary>
public interface IGTModelingDefinition : IGTCoCreateDefinition {
  #region Properties

  string? ConfigLang { get; set; }
  string? Demomode { get; set; }
  string? Description { get; set; }
  string? InstallType { get; set; }
  string? LicServer { get; set; }
  string? PathName { get; set; }
  string? SoftwareVersion { get; set; }
  string? Title { get; set; }

  #endregion
}
#endregion
