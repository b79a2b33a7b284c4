/*
 * Queries a license server with an external license utility and hands the full text output to a
 * subclass for parsing. Init must run before Do, since Do reads the executable path, server and
 * callback stored there. Do starts the utility with "lmstat -a -c" and the server, sets the
 * LicTimeout app status while reading output and then removes it. It then waits for exit under a
 * configured limit, and always ends by calling the callback with false.
 */
#nullable enable
using System;
using System.Diagnostics;
using System.IO;
using GARDENOR.Context;
using GARDENOR.DApp.SolidWorks.License.impl;
using NLog;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.DApp.SolidWorks.License;

using Database.Model.System;

#nullable enable
public abstract class GTAbstractSwLicAnalyzer : IGTSwLicAnalyzer
{
#nullable enable
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    protected abstract void ProcessResult(string output);


    private Action<bool>? _callback;


    private string? _lmUtilExe;
    private string? _server;
    public GTSolidWorksLicContext? Context { get; set; }

    public void Do()
    {
        try
        {
            // A missing or unset path returns at once, but the finally block still runs, so the
            // callback is invoked anyway.
            if (!File.Exists(_lmUtilExe)) return;

            using (var process = new Process())
            {
                process.StartInfo.FileName = _lmUtilExe;
                process.StartInfo.Arguments = $"lmstat -a -c {_server}";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                // LicTimeout stays set only while output is being read. It is removed below with a
                // delegate that also calls the callback with false.
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.LicTimeout));
                // ReadToEnd blocks until the utility closes its output stream, so ProcessResult
                // receives the complete report.
                var output = process.StandardOutput.ReadToEnd();
                ProcessResult(output);
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.LicTimeout, _ =>
                {
                    _callback!(false);
                }));


                var timeoutMs = GTContextProvider.LazyLoadContext.ValidationContext.Value.SystemEnvHandler
                    .GetSysEnv<Database.Model.Templates.System.IGTSwxSystemEnvs>().TimeoutFlexNetServer
                    .AsMilliseconds();

                // A configured timeout of 0 means wait with no limit. Otherwise the process is
                // killed once the limit passes and LicTimeout is set again.
                if (timeoutMs == 0)
                {
                    process.WaitForExit();
                }
                else
                {
                    if (!process.WaitForExit(timeoutMs))
                    {
                        Logger.Warn("License server timeout reached.");
                        GTMessenger.Send(new GTAddAppStatus(GTAppStates.LicTimeout));
                        process.Kill();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Logger.Debug(e);
        }
        finally
        {
            // Runs on success, early return and exception alike. GTSolidWorksLicContext uses this
            // false to clear its running flag.
            _callback!(false);
        }
    }


    public void Init(string lmUtilExe, string server, GTSolidWorksLicContext context, Action<bool> callback)
    {
        _server = server;
        _lmUtilExe = lmUtilExe;
        Context = context;
        _callback = callback;
    }
}
