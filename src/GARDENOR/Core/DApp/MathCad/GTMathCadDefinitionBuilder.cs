/*
 * Finds an installed MathCad Prime by reading the local-machine registry. Only the first subkey
 * under the product key is used. Its InstallPath value fills one definition, and a missing key, a
 * missing subkey or any exception gives an empty list.
 */
using Microsoft.Win32;
using Shared.Util;
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.MathCad
{
    class GTMathCadDefinitionBuilder : GTAutoProjectDefinitionBuilder
    {
        private const string Key = @"SOFTWARE\PTC\Mathcad Prime";
        private const string InstallPath = "InstallPath";

        protected override List<IGTAppDefinition> DoCreate()
        {
            return ReadRegistry();
        }

        private static List<IGTAppDefinition> ReadRegistry()
        {
            var defs = new List<IGTAppDefinition>();

            try
            {
                // The null-conditional covers a missing product key, which then returns an empty
                // list together with a key that has no subkeys.
                var setupKeyNames = GTRegistryReaderUtil.ReadLocalMachine(GTMathCadDefinitionBuilder.Key)?.GetSubKeyNames();
                if (setupKeyNames == null || setupKeyNames.Length == 0)

                {
                    return defs;
                }
                
                var def = new GTMathCadAppDefinition();
                // Only the first name from GetSubKeyNames is read, so with several installs the
                // choice follows the order the registry returns.
                var sk = GTRegistryReaderUtil.ReadLocalMachine($"{Key}\\{setupKeyNames[0]}");

                if (sk is null)
                {
                    return defs;
                }

                // A missing InstallPath value throws on ToString. The catch then returns the list
                // without this definition.
                def.InstallPath = sk.GetValue(InstallPath).ToString();

                defs.Add(def);
            }
            catch
            {

            }

            return defs;

        }
    }
}
