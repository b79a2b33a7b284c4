/*
 * Parses the license query output into per-feature counts plus the users holding each feature.
 * Parsing is queued on the UI thread and walks the lines in order. It remembers the last feature
 * header, so the vendor_string and user lines that follow attach to it, and lines for a feature
 * not already in Context are dropped. Count lines go through ParseGeneralLicLine, which works like
 * the analyzer without users, and a failing line is logged and skipped.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NLog;
using Shared.Threading;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.DApp.SolidWorks.License.Data;

namespace GARDENOR.DApp.SolidWorks.License.impl
{
    public partial class GTSwLicUserAnalyzer:GTAbstractSwLicAnalyzer
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        protected override void ProcessResult(string output)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => DoWork(output));
        }

        private void DoWork(string output)
        {
            var lines = output.Split(new []{"\n", "\r\n"}, StringSplitOptions.RemoveEmptyEntries).ToList();
            var i = 0;
            // Stays empty until the first quoted header, so vendor and user lines before it match
            // no Context entry and are skipped.
            var currentLicName = "";

            foreach (var l in lines.Select(line => line.Trim()))
            {
                i++;
                try
                {
                   if(l.Contains("Error getting status")) return;

                   if(l.StartsWith("Users of"))
                   {
                       ParseGeneralLicLine(l);
                       continue;
                   }

                   if (l.StartsWith('\"'))
                   {
                       // Uses the text before the first comma, split on spaces: the first token
                       // without its quotes names the feature, and the second, minus its first
                       // character, becomes Version.
                       var arrFeature = l[..l.IndexOf(',')].Split(' ');
                       currentLicName = arrFeature[0].Replace("\"", "");
                       if(!Context.ContainsKey(currentLicName)) continue;
                       Context[currentLicName].Version = arrFeature[1][1..];
                       continue;
                   }

                   if (l.StartsWith("vendor_string"))
                   {
                       if(!Context.ContainsKey(currentLicName)) continue;
                       var arr = l.Split(' ');
                       // Needs three tokens; the second and third each lose their first three
                       // characters to give VendorStringSd and VendorStringSn.
                       if (arr.Length < 3) continue;
                       Context[currentLicName].VendorStringSd =  arr[1][3..];
                       Context[currentLicName].VendorStringSn =  arr[2][3..];
                       continue;
                   }

                   // Every remaining line carrying a start time is parsed as a user line.
                   if (!l.StartsWith("Users of") && l.Contains("start"))
                   {
                       ParseUserLine(currentLicName,  l);
                   }
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            }
        }

        [GeneratedRegex("[0-9]+")]
        private static partial Regex NumberRegex();

        private void ParseGeneralLicLine(string l)
        {
            var arr = l.Split(':');
            var licName = arr[0].Replace("Users of ", "");
            var matches = NumberRegex().Matches(arr[1]);
            if (Context.TryGetValue(licName, out var response))
            {
                response.AddFree(matches[0].Value);
                response.AddUsed(matches[1].Value);
            }
            else
            {
                Context[licName] = new GTSwLicServerResponse(licName, matches[1].Value, matches[0].Value);
            }
        }

        private void ParseUserLine(string currentLicName, string l)
        {
            if (!Context.TryGetValue(currentLicName, out var analyzer)) return;
            var lineArr = l.Split(',');
            // The user comes from the first two space-separated tokens before the first comma and
            // is added before any date parsing.
            var userArr = lineArr[0].Split(' ');
            analyzer.User.Add(new GTPtcLicUser(userArr[0], userArr[1]));
            var dateArr = lineArr[1].Split('(');

            var formatter = CultureInfo.InvariantCulture;
            // The text before any '(' with "start" removed must match "ddd M/d H:mm", e.g. "Mon
            // 3/4 9:05"; otherwise StartDate is left unchanged.
            if (DateTime.TryParseExact(dateArr[0].Replace("start", "").Trim(), "ddd M/d H:mm", formatter,DateTimeStyles.None, out var startDate))
            {
                analyzer.StartDate = startDate;
            }

            // Only a parenthesised part marks the license as borrowed, and its first two numbers
            // are stored as time left and total time.
            if (dateArr.Length <= 1) return;
            var borrowedMatches = NumberRegex().Matches(dateArr[1]);
            analyzer.IsBorrowed = true;
            analyzer.SetBorrowedTimeLeft(borrowedMatches[0].Value);
            analyzer.SetBorrowedTimeTotal(borrowedMatches[1].Value);
        }
    }
}
