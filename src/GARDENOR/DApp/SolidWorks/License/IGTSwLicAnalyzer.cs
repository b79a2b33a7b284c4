/*
 * Declares a license analyzer that is configured through Init with an lmUtilExe path, a server, a
 * context and a bool callback, and is run through Do.
 */
#region Using
using GARDENOR.DApp.SolidWorks.License.impl;
using System;
#endregion

namespace GARDENOR.DApp.SolidWorks.License;

#region Template

public interface IGTSwLicAnalyzer {
  void Do();
  void Init(string lmUtilExe,
            string server,
            GTSolidWorksLicContext context,
            Action<bool> callback);
}

#endregion
