/*
 * Builds a GTSwLicUserAnalyzer and initialises it with the executable path, server, shared context
 * and callback before returning it.
 */
using System;

namespace GARDENOR.DApp.SolidWorks.License.impl
{
    public class GTSwLicUserAnalyzerFactory : IGTSwLicAnalyzerFactory
    {
        public IGTSwLicAnalyzer CreateNewAnalyzer(string lmUtilExe, string server, GTSolidWorksLicContext context, Action<bool> callback)
        {
            var analyzer = new GTSwLicUserAnalyzer();
            analyzer.Init(lmUtilExe, server, context, callback);
            return analyzer;
        }
    }
}
