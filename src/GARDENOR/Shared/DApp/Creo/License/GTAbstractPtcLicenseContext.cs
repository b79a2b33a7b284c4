/*
 * Holds the parsed license results for one server, keyed by feature name with the default
 * case-sensitive string comparer. Analyzers made by Factory add and update entries while
 * DoRequests runs. RequestTime is settable, and the subclass shown stamps it at construction.
 */
using System;
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.Creo.License
{
    /// <summary>
    /// Class GTAbstractPtcLicenseContext.
    /// Implements the <see cref="System.Collections.Generic.Dictionary{System.String, GARDENOR.Shared.DApp.Creo.License.GTLicServerResponse}" />
    /// </summary>
    /// <seealso cref="System.Collections.Generic.Dictionary{System.String, GARDENOR.Shared.DApp.Creo.License.GTLicServerResponse}" />
    [Serializable]
    public abstract class GTAbstractPtcLicenseContext : Dictionary<string, GTLicServerResponse>
    {
        [NonSerialized]
        protected static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTAbstractPtcLicenseContext).ToString());
        /// <summary>
        /// Chooses which analyzer subclass parses the output, and so whether users are recorded.
        /// </summary>
        public IGTLicAnalyzerFactory Factory { get; }
        public DateTime RequestTime { get; set; }

        protected GTAbstractPtcLicenseContext(IGTLicAnalyzerFactory factory)
        {
            Factory = factory;
        }

        public abstract void DoRequests(IEnumerable<string> baseLics, IEnumerable<string> features, string pfPlStatusExe, GTPtcLicServer server, string licResFile, int timeout);
    }
}
