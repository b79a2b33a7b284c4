/*
 * Declares AutoCad strategy operations: setting a definition or a path, reading app definitions
 * from the registry, reporting the start string, release and directories, and turning version
 * strings into comparable longs.
 */
using Shared.DApp.Generic;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.AutoCad;

#region Template
public interface IGTAutoCadStrategy {
  #region Methods

  long ConvertToComparableVersion(string version);
  string GetAutoCadStartString();
  long GetComparableVersion();
  string? GetExecFile();
  string GetExecutionDir();
  string? GetRelease();
  IEnumerable<IGTAppDefinition> ReadRegistry();
  void SetByPath(string path);
  void SetDefinition(GTGenericAutoCadAppDefinition d);

  #endregion
}
#endregion
