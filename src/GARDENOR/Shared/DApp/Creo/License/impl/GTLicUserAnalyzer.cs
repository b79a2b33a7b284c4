/*
 * Parses the status tool's output into per-feature counts, plus the users holding each feature, in
 * the shared context. Count lines create or update entries. User lines, which start with '(' or
 * '^(', attach a user and host to an entry created earlier in the output. Requested names absent
 * from the output then get zero-count placeholders.
 */
using Shared.Extensions;
using Shared.Threading;
using System;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.License.impl;

public class GTLicUserAnalyzer : GTAbstractLicAnalyzer
{
    protected static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTLicUserAnalyzer).ToString());

    protected override void ProcessResult(string output)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() => DoWork(output));
    }

    private void DoWork(string output)
    {
        var lines = output.Split(["\n", "\r\n"], StringSplitOptions.RemoveEmptyEntries).ToList();
        var triadServers = string.Empty;

        foreach (var line in lines.Select(line => line.Trim()))
        {
            try
            {
                // An error line returns at once, so no placeholders are added.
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

                // Unlike in the user-less analyzer, user lines are not in this skip list, so they
                // reach the branch below.
                if (line.StartsWith("---") || line.StartsWith("License") || line.StartsWith("Server name") || line.StartsWith("available at") || line.ToUpper().Contains("POOLED"))
                {
                    continue;
                }

                var items = line.Split([" "], StringSplitOptions.RemoveEmptyEntries);

                // For a user line such as "^(u1@h1) featA ...", the code strips '^', '(' and ')',
                // splits on '@' and adds user u1 on host h1 to featA. The feature must already be
                // in Context, or the line is ignored. A token without '@' throws and is logged.
                if (line.StartsWith('(') || line.StartsWith("^("))
                {
                    if (!Context.ContainsKey(items[1]))
                    {
                        continue;
                    }

                    var split = items[0].Replace("^", "").Replace("(", "").Replace(")", "").Split(["@"], StringSplitOptions.RemoveEmptyEntries);
                    Context[items[1]].User.Add(new GTPtcLicUser(split[0], split[1]));
                }
                else
                {
                    // A count line holds name, used and free; a '*' in the name marks it floating
                    // and is removed before lookup.
                    if (items.Length != 3)
                    {
                        continue;
                    }

                    var floating = items[0].Contains('*');
                    var feature = items[0].Replace("*", "");

                    // Case is ignored here, but Context keys compare exactly.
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
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        // Base licenses are filled before Features, so a name in both lists gets a base
        // placeholder.
        foreach (var baseLic in BaseLic)
        {
            if (Context.ContainsKey(baseLic) || baseLic.IsEmpty())
            {
                continue;
            }

            var baseLicTranslated = LicTranslate?.TryGetValue(baseLic, out var value) == true ? value : baseLic;

            Context[baseLic] = new GTLicServerResponse(baseLic, baseLicTranslated, "0", "0", false, true, triadServers, true);
        }

        foreach (var feature in Features)
        {
            if (Context.ContainsKey(feature) || feature.IsEmpty())
            {
                continue;
            }

            var featureTranslated = LicTranslate?.TryGetValue(feature, out var value) == true ? value : feature;

            Context[feature] = new GTLicServerResponse(feature, featureTranslated, "0", "0", false, false, triadServers, true);
        }
    }
}
