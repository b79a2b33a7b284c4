/*
 * Turns the license query output into per-feature free and used counts, with no user details. The
 * factory builds an analyzer and calls Init with the executable, server, shared context and
 * callback. ProcessResult then queues the parsing on the UI thread, so Context is only changed
 * there.
 */
using NLog;
using Shared.Threading;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GARDENOR.DApp.SolidWorks.License.Data;

namespace GARDENOR.DApp.SolidWorks.License.impl
{
    public class GTSwLicAnalyzerFactoryWithoutUser:IGTSwLicAnalyzerFactory
    {
        public IGTSwLicAnalyzer CreateNewAnalyzer(string lmUtilExe, string server, GTSolidWorksLicContext context, Action<bool> callback)
        {
            var analyzer = new GTSwLicAnalyzerWithoutUser();
            analyzer.Init(lmUtilExe, server, context, callback);
            return analyzer;
        }
    }

    public partial class GTSwLicAnalyzerWithoutUser : GTAbstractSwLicAnalyzer
    {
        protected static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        protected override void ProcessResult(string output)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() => DoWork(output));
        }

        private void DoWork(string output)
        {
            var lines = output.Split(new []{"\n", "\r\n"}, StringSplitOptions.RemoveEmptyEntries).ToList().Select(line => line.Trim());
            foreach (var l in lines)
            {
                try
                {
                   // An error line ends the whole parse, and entries from earlier lines stay in
                   // Context.
                   if(l.Contains("Error getting status")) return;
                   if(!l.StartsWith("Users of")) continue;
                   var arr = l.Split(':');
                   var licName = arr[0].Replace("Users of ", "");
                   // Takes the first two digit runs after the colon; for "Users of X: (Total of 10
                   // licenses issued; Total of 3 licenses in use)" that passes 10 as free and 3 as
                   // used.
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
                catch (Exception e)
                {
                    // A line with no colon or fewer than two numbers throws an index error that is
                    // only logged, and the remaining lines are still read.
                    Logger.Debug(e);
                }
            }
        }

        [GeneratedRegex("[0-9]+")]
        private static partial Regex NumberRegex();
    }
}
