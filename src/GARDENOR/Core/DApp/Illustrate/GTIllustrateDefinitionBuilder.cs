/*
 * Finds an installed Creo Illustrate in the local machine registry and turns it into at most one
 * app definition. The executable, install path and version values must all be present. If any is
 * missing, or if reading throws, an empty list is returned, so callers see "not installed" and
 * "unreadable" alike.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using NLog;
using Shared.DApp.Generic;
using Shared.Util;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Illustrate
{
    internal class GTIllustrateDefinitionBuilder : GTAutoProjectDefinitionBuilder

    {
        private const string Executable = "Executable";

        private const string InstallPath = "InstallationPath";

        private const string Key = @"SOFTWARE\PTC\Creo Illustrate";

        private const string Version = "Version";

        protected override List<IGTAppDefinition> DoCreate()
        {
            return ReadRegistry();
        }

        public static List<IGTAppDefinition> ReadRegistry()
        {
            var tDefs = new List<IGTAppDefinition>();

            try
            {

                // A null key means there is no installation to describe.
                var tRegistryKey = GTRegistryReaderUtil.ReadLocalMachine(Key);
                if (tRegistryKey == null)
                    return tDefs;
                var tDef = new GTIllustrateAppDefinition();
                var tExe = tRegistryKey.GetValue(Executable);
                var tPath = tRegistryKey.GetValue(InstallPath);
                var tVersion = tRegistryKey.GetValue(Version);

                // This check comes before any assignment, so a partly filled definition is never
                // added.
                if (tExe == null || tPath == null || tVersion == null)
                    return tDefs;
                // Each value is stored in its string form, whatever its registry type.
                tDef.InstallPath = tPath.ToString();
                tDef.Executable = tExe.ToString();
                tDef.IllustrateVersion = tVersion.ToString();
                tDefs.Add(tDef);
            }
            catch
            {
            }

            return tDefs;
        }
    }
}
