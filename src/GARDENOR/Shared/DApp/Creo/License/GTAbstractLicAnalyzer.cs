/*
 * Launches the license status tool for a set of requested licenses and hands its text output to a
 * subclass that fills a shared license context. A factory builds a subclass and calls Init to
 * store the lists, tool path, server, translation table, context and completion callback. Do then
 * runs the tool, reads all of its standard output and passes it to ProcessResult. GetTriadServers
 * is a helper the subclasses use on that output. Do always ends by calling the callback with
 * false, including on an early return or an exception.
 */
using Database.Model.System;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ValidationContext;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Shared.Threading;

namespace GARDENOR.Shared.DApp.Creo.License;

public abstract class GTAbstractLicAnalyzer : IGTLicAnalyzer
{
    private readonly Lazy<GTValidationContext> _validationContextLazy = LazyLoadContext.ValidationContext;

    private Action<bool> _callback;
    private string _pfPlStatusExe;
    private string _server;
    protected List<string> BaseLic;
    protected List<string> Features;
    protected Dictionary<string, string> LicTranslate;

    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTAbstractLicAnalyzer).ToString());

    public static readonly IReadOnlyList<string> OptionsList = new List<string>();

    private GTValidationContext ValidationContext => _validationContextLazy.Value;

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>The context.</value>
    public GTAbstractPtcLicenseContext Context { get; set; }

    /// <summary>
    /// Performs the job.
    /// </summary>
    public void Do()
    {
        // Init must run before Do, since the lists, tool path and callback it stores are all read
        // here.
        try
        {
            // create a list of string with the elements of BaseLic,  Features and Options

            var total = BaseLic.Count + Features.Count + OptionsList.Count;
            var req = new List<string>(total);
            // SetCount is needed because AsSpan only exposes Count elements. The merged order is
            // BaseLic, then Features, then OptionsList: for example, 2 base licenses and 3
            // features fill offsets 0–1 and 2–4.
            CollectionsMarshal.SetCount(req, total);

            var span = CollectionsMarshal.AsSpan(req);
            var offset = 0;
            var slice1 = CollectionsMarshal.AsSpan(BaseLic);
            slice1.CopyTo(span.Slice(offset, slice1.Length));
            offset += slice1.Length;
            var slice2 = CollectionsMarshal.AsSpan(Features);
            slice2.CopyTo(span.Slice(offset, slice2.Length));
            offset += slice2.Length;

            foreach (var option in OptionsList)
            {
                span[offset] = option;
                offset++;
            }

            // With nothing requested or no tool on disk, return; the finally block still reports
            // completion.
            if ((req.Count <= 0) || !File.Exists(_pfPlStatusExe))
            {
                return;
            }

            using (var process = new Process())
            {
                // The tool runs in the C locale, and the parsers match its output against fixed
                // English text; the server reaches the tool through PTC_D_LICENSE_FILE.
                process.StartInfo.EnvironmentVariables["LANG"] = "C";
                process.StartInfo.EnvironmentVariables["PTC_D_LICENSE_FILE"] = _server;
                process.StartInfo.EnvironmentVariables["PRO_LICENSE_RES"] = string.Empty;

                process.StartInfo.FileName = _pfPlStatusExe;
                process.StartInfo.Arguments = "-a -f";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.LicTimeout));
                // ReadToEnd returns once the tool closes its output, so the whole text is parsed
                // before waiting on exit.
                var result = process.StandardOutput.ReadToEnd();
                ProcessResult(result);
                GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.LicTimeout, _ => _callback(false)));
                var timeout = ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().TimeoutFlexServer.AsMilliseconds();
                // A timeout of zero waits without limit; otherwise the tool is killed if it is
                // still running after that many milliseconds.
                if (timeout == 0)
                {
                    process.WaitForExit();
                    return;
                }

                if (process.WaitForExit(timeout))
                {
                    return;
                }

                Logger.Warn("License server timeout reached.");
                GTMessenger.Send(new GTAddAppStatus(GTAppStates.LicTimeout));
                process.Kill();
            }
        }
        catch (Exception e)
        {
            // Failures are logged at debug level and not rethrown.
            Logger.Debug(e);
        }
        finally
        {
            _callback(false);
        }
    }

    /// <summary>
    /// Inits the specified base lic.
    /// </summary>
    /// <param name="baseLic">The base lic.</param>
    /// <param name="features">The features.</param>
    /// <param name="pfPlStatusExe">The pf pl status exe.</param>
    /// <param name="licTranslate">The lic translate.</param>
    /// <param name="server">The server.</param>
    /// <param name="context">The context.</param>
    /// <param name="callback">The callback.</param>
    public void Init(List<string> baseLic, List<string> features, string pfPlStatusExe, Dictionary<string, string> licTranslate, string server, GTAbstractPtcLicenseContext context,
                     Action<bool> callback)
    {
        BaseLic = baseLic;
        Features = features;
        _pfPlStatusExe = pfPlStatusExe;
        LicTranslate = licTranslate;
        _server = server;
        Context = context;
        _callback = callback;
    }

    /// <summary>
    /// Processes the result.
    /// </summary>
    /// <param name="output">The output.</param>
    protected abstract void ProcessResult(string output);

    /// <summary>
    /// Gets the triad servers.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <returns>System.String.</returns>
    protected static string GetTriadServers(IEnumerable<string> result)
    {
        // Collects the first token of each of up to three lines that follow a line containing
        // "Redundant", joined by ';'. For example, "Redundant ...", "srvA 27000", "srvB 27000",
        // "srvC 27000" gives "srvA;srvB;srvC". With no such line the result is empty, and another
        // "Redundant" line restarts the count of three.
        var counter = -1;
        var sb = new StringBuilder();

        foreach (var line in result)
        {
            if (line.Contains("Redundant"))
            {
                counter = 0;
                continue;
            }

            if (counter < 0)
            {
                continue;
            }

            sb.Append(line.Trim().Split(' ')[0].Trim()).Append(';');
            counter++;

            if (counter == 3)
            {
                break;
            }
        }

        return sb.ToString().TrimEnd(';');
    }
}
