/*
 * Runs one license query at a time for a server and stores the results in itself. DoRequests waits
 * for a previous run, loads the translation file once, clears the server's requesters and runs an
 * analyzer synchronously. The analyzer's callback clears the running flag and marks the server up
 * when requesters were recorded.
 */
using Database.Model.System;
using GARDENOR.ValidationContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace GARDENOR.Shared.DApp.Creo.License
{
    /// <summary>
    /// Class GTPtcLicenseContext.
    /// Implements the <see cref="GARDENOR.Shared.DApp.Creo.License.GTAbstractPtcLicenseContext" />
    /// </summary>
    /// <seealso cref="GARDENOR.Shared.DApp.Creo.License.GTAbstractPtcLicenseContext" />
    [Serializable]
    public class GTPtcLicenseContext : GTAbstractPtcLicenseContext
    {
        private const int ThreadSleep = 100;
        private Dictionary<string, string> _licTranslate;

        public GTPtcLicenseContext(IGTLicAnalyzerFactory factory) : base(factory)
        {
            RequestTime = DateTime.Now;
        }

        private bool _requestRunning;

        public override void DoRequests(IEnumerable<string> baseLics, IEnumerable<string> features, string pfPlStatusExe, GTPtcLicServer server, string licResFile, int timeout)
        {
            // Polls every 100 ms, at most timeout/100 times: a timeout of 5000 gives up to 50
            // sleeps, and one below 100 gives none. It then proceeds even if the flag is still
            // set.
            for (var i = 0; (_requestRunning) && i < (timeout / ThreadSleep); i++)
            {
                Thread.Sleep(ThreadSleep);
            }

            _requestRunning = true;
            ReadLicenseResFile(licResFile);

            var baseLicsList = baseLics.ToList();
            var featuresList = features.ToList();
            server.Requester.Clear();

            Factory.CreateNewAnalyzer(baseLicsList, featuresList, pfPlStatusExe, _licTranslate, server.Name, this, ret =>
            {
                _requestRunning = ret;
                server.Up = (server.Requester.Count > 0);
            }).Do();
        }

        private void ReadLicenseResFile(string licResFile)
        {
            // A missing file leaves _licTranslate null, which the analyzers treat as no
            // translation.
            if (!File.Exists(licResFile) || (_licTranslate != null))
            {
                return;
            }

            _licTranslate = new();

            var fileLines = File.ReadAllLines(licResFile);

            for (var i = 0; i < fileLines.Length; i++)
            {
                var line = fileLines[i];

                if (!line.Trim().StartsWith("FEATURE", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                try
                {
                    // The key is the FEATURE line past its first eight characters. i++ consumes
                    // the next line, whose text from the fourteenth character on is the value.
                    // Lines that are too short, or a FEATURE line at the end of the file, throw
                    // and are skipped; a repeated key keeps its last value.
                    var key = line[8..].Trim();
                    i++;
                    var value = fileLines[i][13..].Trim();

                    _licTranslate[key] = value;
                }
                catch
                {
                    // Continue
                }
            }
        }
    }
}
