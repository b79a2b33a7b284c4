/*
 * Builds a GTLicUserAnalyzer, which also attaches user and host entries from the tool output to
 * features, and initializes it with every argument before returning.
 */
using GARDENOR.Shared.DApp.Creo.License.impl;
using System;
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.Creo.License;

public class GTLicUserAnalyzerFactory : IGTLicAnalyzerFactory
{
    public IGTLicAnalyzer CreateNewAnalyzer(List<string> baseLic, List<string> features, string pfPlStatusExe, Dictionary<string, string> licTranslate, string server,
                                            GTAbstractPtcLicenseContext context,
                                            Action<bool> callback)
    {
        // ReSharper disable once UseObjectOrCollectionInitializer
        var instance = new GTLicUserAnalyzer();
        // Init runs here so the caller can call Do on the result directly.
        instance.Init(baseLic, features, pfPlStatusExe, licTranslate, server, context, callback);

        return instance;
    }
}
