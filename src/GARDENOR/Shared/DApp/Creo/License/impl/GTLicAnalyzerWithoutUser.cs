/*
 * Parses the status tool's output into per-feature counts in the shared context, leaving user
 * lines out. Each count line creates or updates an entry. After the scan, each non-empty requested
 * base license and feature that the output did not mention gets a zero-count placeholder, unless
 * an error line ended parsing.
 */
using Shared.Extensions;
using Shared.Threading;
using System;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.License.impl;

public class GTLicAnalyzerWithoutUser : GTAbstractLicAnalyzer
{
    protected static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTLicAnalyzerWithoutUser).ToString());

    protected override void ProcessResult(string output)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => DoWork(output));
    }

    private void DoWork(string output)
    {
        var lines = output.Split(["\n", "\r\n"], StringSplitOptions.RemoveEmptyEntries).ToList();
        var triadServers = string.Empty;

        foreach (var line in lines.Select(x => x.Trim()))
        {
            try
            {
                // An error line returns at once, before the placeholder loops run.
                if (line.Contains("FlexNet Licensing error"))
                {
                    // Something is wrong....
                    return;
                }

                // Server names come from the first Redundant block; entries created before this
                // line keep an empty list.
                if (line.Contains("Redundant"))
                {
                    triadServers = GetTriadServers(lines);
                    continue;
                }

                if (line.StartsWith('(') || line.StartsWith("^(") || line.StartsWith("---") || line.StartsWith("License") || line.StartsWith("Server name") ||
                    line.StartsWith("available at") || line.ToUpper().Contains("POOLED"))
                {
                    continue;
                }

                var items = line.Split([" "], StringSplitOptions.RemoveEmptyEntries);

                // Count lines have three tokens: name, used, free. For example, "featA* 2 5" gives
                // floating true, feature featA, used 2, free 5.
                if (items.Length != 3)
                {
                    continue;
                }

                var floating = items[0].Contains('*');
                var feature = items[0].Replace("*", "");

                // This check ignores case, but Context keys compare exactly.
                var isBaseLic = BaseLic.Contains(feature, StringComparer.OrdinalIgnoreCase);

                var featureTranslated = LicTranslate?.TryGetValue(feature, out var value) == true ? value : feature;

                if (Context.TryGetValue(feature, out var response))
                {
                    response.AddUsed(items[1]);
                    response.AddFree(items[2]);
                }
                else
                {
                    Context[feature] = new GTLicServerResponse(feature, featureTranslated, items[1], items[2], floating, isBaseLic, triadServers, false);
                }
            }
            catch (Exception ex)
            {
                // A bad line is logged and skipped; parsing continues.
                Logger.Debug(ex);
            }
        }

        // Base licenses are filled before Features, so a name in both lists gets a base
        // placeholder.
        foreach (var baseLic in BaseLic)
        {
            if (baseLic.IsEmpty() || Context.ContainsKey(baseLic))
            {
                continue;
            }

            var baseLicTranslated = LicTranslate?.TryGetValue(baseLic, out var value) == true ? value : baseLic;

            Context[baseLic] = new GTLicServerResponse(baseLic, baseLicTranslated, "0", "0", false, true, triadServers, true);
        }

        foreach (var feature in Features)
        {
            if (feature.IsEmpty() || Context.ContainsKey(feature))
            {
                continue;
            }

            var featureTranslated = LicTranslate?.TryGetValue(feature, out var value) == true ? value : feature;

            Context[feature] = new GTLicServerResponse(feature, featureTranslated, "0", "0", false, false, triadServers, true);
        }
    }
}
