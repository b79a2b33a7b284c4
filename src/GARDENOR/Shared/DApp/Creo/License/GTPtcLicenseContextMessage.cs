using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.Creo.License
{
    /// <summary>
    /// Message context for AddPtcLicenseContextMessage
    /// </summary>
    public class GTAddPtcLicenseContextMessage    {
        
        /// <summary>
        /// Base Licenses
        /// </summary>
        public List<string> BaseLics { get; }

        /// <summary>
        /// Features
        /// </summary>
        public List<string> Features { get; }

        /// <summary>
        /// License resource path
        /// </summary>
        public string LicRes { get; }

        /// <summary>
        /// Program path for identifying executible for computer users
        /// </summary>
        public string PfPlStatusExe { get; }

        /// <summary>
        /// Creo license server
        /// </summary>
        public string Server { get; }

        /// <summary>
        /// Timeout
        /// </summary>
        public int Timeout { get; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GARDENOR.Shared.DApp.Creo.License.GTAddPtcLicenseContextMessage" /> class.
        /// </summary>
        /// <param name="server">Creo server.</param>
        /// <param name="baseLics">Base Licenses.</param>
        /// <param name="features">Features.</param>
        /// <param name="pfplStatusExe">Pro/FLEXlm status program.</param>
        /// <param name="licRes">Licence resource.</param>
        /// <param name="timeout">Time out.</param>
        public GTAddPtcLicenseContextMessage(string server, List<string> baseLics, List<string> features, string pfplStatusExe, string licRes, int timeout)        {            
            // Only the server name is trimmed, so surrounding whitespace from input never reaches
            // the stored value; a null server throws NullReferenceException here before any other
            // field is set.
            Server = server.Trim();
            // The lists are stored as passed, not copied, so later changes by the caller show
            // through this message despite the getter-only properties.
            Features = features;
            BaseLics = baseLics;
            PfPlStatusExe = pfplStatusExe;
            LicRes = licRes;
            // Timeout is kept as given, with no check for zero or negative values.
            Timeout = timeout;
        }
    }

    /// <summary>
    /// Context for message that request server to reset license server context
    /// </summary>
    public class GTResetPtcLicenseContext
    {
        ///<summary>
        /// Reset or force tells the connect to clear everything and start again
        ///</summary>
        public bool Force { get; }

        ///<summary>
        /// Initializes a new instance of the <see cref="GARDENOR.Shared.DApp.Creo.License.GTResetPtcLicenseContext" /> class.
        ///</summary>
        /// <param name="force">Force reset.</param>
        public GTResetPtcLicenseContext(bool force = false)        {
            // Defaults to false, so a reset is only forced when the caller asks for it explicitly.
            Force = force;
        }
    }
}
