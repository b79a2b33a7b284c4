/*
 * Forms the shared base for Luxion/KeyShot definitions. It keeps install details as plain strings,
 * with ports held as text. Release and comparable numbers come from CurrentVersion, and BinName
 * and BinFolder answer every execution-file, execution-directory and install-directory request.
 * FindAll returns an empty list.
 */
using System.Collections.Generic;
using GARDENOR.Core.DApp.KeyShot;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;

namespace GARDENOR.Shared.DApp.KeyShot
{
    public abstract class GTGenericLuxionAppDefinition : GTAbstractDefinition, IGTKeyShotDefinition, IGTAutoProjectDefinition, IGTAppDefinition
    {
        /// <summary>
        /// BinFolder is the single source for both the execution directory and the install
        /// directory.
        /// </summary>
        public string BinFolder { get; set; }

        public string BinName { get; set; }

        public string CurrentVersion { get; set; }

        /// <summary>
        /// Ports are stored as text, and nothing in this class parses or checks them.
        /// </summary>
        public string LiveLinkMaxPort { get; set; }

        public string LiveLinkPort { get; set; }

        public string ResourceFolder { get; set; }

        public string Resources { get; set; }

        protected GTGenericLuxionAppDefinition()
        {
        }

        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return new List<IGTAppDefinition>(0);
        }

        /// <summary>
        /// Release "9.3" traces to 9*1000 + 3*100 = 9300. A missing minor part or a non-numeric
        /// part is caught and gives 0.
        /// </summary>
        public override long GetComparableRelease()
        {
            var parts = GetRelease().Split('.');
            try
            {
                return int.Parse(parts[0]) * 1000 + int.Parse(parts[1]) * 100L;
            }
            catch
            {
                return 0L;
            }
        }

        /// <summary>
        /// Release is the raw CurrentVersion. A subclass can hide this with new, as the KeyVR
        /// definition does.
        /// </summary>
        public override string GetRelease()
        {
            return CurrentVersion;
        }

        /// <summary>
        /// GetVersion must be a whole integer to count. Anything else, such as a dotted string,
        /// gives 0.
        /// </summary>
        public override long GetComparableVersion()
        {
            try
            {
                return int.Parse(GetVersion());
            }
            catch
            {
                return 0L;
            }
        }

        public string GetExecFile()
        {
            return BinName;
        }

        public string GetExecutionDir()
        {
            return BinFolder;
        }

        public string GetInstallDir()
        {
            return BinFolder;
        }
    }
}
