/*
 * Collects license server responses by string key and runs one analyzer request at a time through
 * a busy flag.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading;
using GARDENOR.DApp.SolidWorks.License.Data;
using NLog;

namespace GARDENOR.DApp.SolidWorks.License.impl;

#nullable enable
[Serializable]
public class GTSolidWorksLicContext(IGTSwLicAnalyzerFactory factory) : Dictionary<string, GTSwLicServerResponse>
{
#nullable enable
    [NonSerialized]
    protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
#nullable enable
    private const int ThreadSleep = 100;
#nullable enable
    private bool _requestRunning;
#nullable enable
    public IGTSwLicAnalyzerFactory Factory { get; } = factory;
#nullable enable
    public DateTime RequestTime { get; set; } = DateTime.Now;
#nullable enable

    public void DoRequests(string lmUtilExe, GTSolidWorksLicServer server, int timeout)
    {
        // Waits while a previous request runs, in 100 ms steps, for at most timeout/100 steps. For
        // example, a timeout of 1000 gives at most 10 sleeps, and any timeout under 100 gives
        // none. After that the request proceeds even if the flag is still set.
        for (var i = 0; _requestRunning && i < timeout / ThreadSleep; i++)
            Thread.Sleep(ThreadSleep);
        _requestRunning = true;
        // Cleared first so that the Up flag below reflects only this request's results.
        server.Requester.Clear();
        Factory.CreateNewAnalyzer(lmUtilExe, server.Name, this, ret =>
        {
            // The analyzer passes false, which releases the next waiting request.
            _requestRunning = ret;
            server.Up = server.Requester.Count > 0;
        }).Do();
    }
}
