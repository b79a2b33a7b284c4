/*
 * Declares a factory that builds an analyzer from the same four arguments that
 * IGTSwLicAnalyzer.Init takes: the lmUtilExe path, the server, the context and the bool callback.
 */
#region Using
using System;
using GARDENOR.DApp.SolidWorks.License.impl;
#endregion

namespace GARDENOR.DApp.SolidWorks.License;

#region Template
public interface IGTSwLicAnalyzerFactory {
  IGTSwLicAnalyzer CreateNewAnalyzer(string lmUtilExe,
                                     string server,
                                     GTSolidWorksLicContext context,
                                     Action<bool> callback);
}
#endregion
