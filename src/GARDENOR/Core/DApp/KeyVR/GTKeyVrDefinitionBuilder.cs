/*
 * Finds the newest KeyVR install in the 32-bit local-machine registry under the Luxion key. It
 * picks the highest numeric suffix among "KeyVR" subkeys and reads five path values from that
 * subkey. It yields at most one definition, and an empty list whenever a key or value is missing
 * or any step throws.
 */
using GARDENOR.Shared.DApp.Generic;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Core.DApp.KeyVR
{
    internal class GTKeyVrDefinitionBuilder : GTAutoProjectDefinitionBuilder
    {
        private const string BinFolder = "BinFolder";
        private const string BinName = "BinName";
        private const string InstallDir = "InstallDir";
        private const string Key = @"Software\Luxion";
        private const string ResourceFolder = "ResourceFolder";
        private const string Resources = "Resources";

        protected override List<IGTAppDefinition> DoCreate()
        {
            return ReadRegistry();
        }

        private static List<IGTAppDefinition> ReadRegistry()
        {
            var list = new List<IGTAppDefinition>();
            try
            {
                var luxionKey = GTRegistryReaderUtil.Read32BitHiveLocalMachine(Key);

                // The prefix match ignores case, so "keyvr 3" also counts. If the Luxion key is
                // missing, this is null and the check below returns an empty list.
                var filteredKeys = luxionKey?.GetSubKeyNames().Where(x => x.StartsWith("KeyVR", StringComparison.OrdinalIgnoreCase)).ToArray();

                if (filteredKeys is null || filteredKeys.Length == 0)
                {
                    return list;
                }

                var keyVr = new GTGenericKeyVrAppDefinition();

                var highest = 0;
                foreach (var key in filteredKeys)
                {
                    try
                    {
                        // Skips the five-letter prefix, so "KeyVR 10" gives " 10", which trims to
                        // 10. A bare "KeyVR" or a non-numeric suffix throws and is ignored.
                        var currentVersion = int.Parse(key.Substring(5).Trim());
                        // With "KeyVR 3" and "KeyVR 10", highest ends at 10. If no suffix parses,
                        // it stays 0.
                        if (currentVersion > highest)
                        {
                            highest = currentVersion;
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }

                // The lookup name always has a single space, so a subkey written as "KeyVR10"
                // still parses to 10 but is looked up as "KeyVR 10". If that subkey does not
                // exist, the list comes back empty.
                var keyVrVersion = $"KeyVR {highest}";
                keyVr.CurrentVersion = highest.ToString();

                var option = GTRegistryReaderUtil.Read32BitHiveLocalMachine("Software\\Luxion\\" + keyVrVersion);
                if (option == null)
                {
                    return list;
                }

                keyVr.BinFolder = option.GetValue(BinFolder)?.ToString();
                keyVr.BinName = option.GetValue(BinName)?.ToString();
                keyVr.InstallDir = option.GetValue(InstallDir)?.ToString();
                keyVr.ResourceFolder = option.GetValue(ResourceFolder)?.ToString();
                keyVr.Resources = option.GetValue(Resources)?.ToString();

                // All five values must exist in the registry, or no definition is returned.
                if (keyVr.BinFolder is null || keyVr.BinName is null || keyVr.InstallDir is null || keyVr.ResourceFolder is null || keyVr.Resources is null)
                {
                    return list;
                }

                list.Add(keyVr);
            }
            catch
            {
                // ignored
            }

            return list;
        }
    }
}
