/*
 * Finds Geomagic Design X installations in the local machine registry and returns one definition
 * per usable entry, each carrying the install path and display version read there. Entries come
 * from two layouts. ReadOldKey looks below "SOFTWARE\3D Systems\Geomagic Design X" and keeps only
 * the last listed subkey. ReadRegistry then adds every "SOFTWARE\3D Systems" subkey whose name
 * starts with "Geomagic Design X ". Registry errors are caught and dropped, so a failure leaves a
 * shorter or empty list instead of an exception.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GARDENOR.Shared.DApp.Generic;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.GeomagicDesignX
{
    internal class GTGeomagicDesignXDefinitionBuilder : GTAutoProjectDefinitionBuilder
    {
        #region  Const

        /// <summary>
        /// Names of the registry values read from each version subkey.
        /// </summary>
        private const string DisplayVersion = "DisplayVersion";
        private const string InstallPath = "InstallPath";
        private const string Key = "SOFTWARE\\3D Systems\\Geomagic Design X";
        private const string KeyNew = "SOFTWARE\\3D Systems";

        #endregion

        protected override List<IGTAppDefinition> DoCreate()
        {
            return ReadRegistry();
        }

        private static List<IGTAppDefinition> ReadOldKey()
        {
            List<IGTAppDefinition> list = new List<IGTAppDefinition>();

            try
            {
                string[] subKeyNames = GTRegistryReaderUtil.ReadLocalMachine("SOFTWARE\\3D Systems\\Geomagic Design X")?.GetSubKeyNames();
                if (subKeyNames == null || subKeyNames.Length == 0)
                    return list;
                // Takes the last name in the order GetSubKeyNames returns, so at most one
                // installation comes from this layout.
                var latestSubKey = subKeyNames[^1];
                RegistryKey? subkey = GTRegistryReaderUtil.ReadLocalMachine($"{"SOFTWARE\\3D Systems\\Geomagic Design X"}\\{latestSubKey}");
                if (latestSubKey != null)
                {
                    var geomagicDesignXAppDefinition = new GTGeomagicDesignXAppDefinition();
                    object valueDisplayVersion = subkey.GetValue(DisplayVersion);
                    object valueInstallPath = subkey.GetValue(InstallPath);
                    // An entry lacking either value is not added, and the list goes back as it is.
                    if (valueDisplayVersion == null || valueInstallPath == null)
                        return list;
                    geomagicDesignXAppDefinition.InstallPath = valueInstallPath.ToString();
                    geomagicDesignXAppDefinition.GeomagicDesignXVersion = valueDisplayVersion.ToString();
                    list.Add(geomagicDesignXAppDefinition);
                }
            }
            catch
            {
            }

            return list;
        }

        private static List<IGTAppDefinition> ReadRegistry()
        {
            List<IGTAppDefinition> list = ReadOldKey();

            try
            {
                string[]? subkeyNames = GTRegistryReaderUtil.ReadLocalMachine("SOFTWARE\\3D Systems")
                    ?.GetSubKeyNames().Where(x => x.StartsWith("Geomagic Design X ")).ToArray();
                if (subkeyNames == null || subkeyNames.Length == 0)
                    return list;
                foreach (string name in subkeyNames)
                {
                    // Each subkey has its own try, so one unreadable key is skipped without losing
                    // the entries already collected or those after it.
                    try
                    {
                        RegistryKey? subkey = GTRegistryReaderUtil.ReadLocalMachine("SOFTWARE\\3D Systems\\" + name);

                        if (subkey == null)
                            continue;
                        var geomagicDesignXAppDefinition = new GTGeomagicDesignXAppDefinition();
                        object valueDisplayVersion = subkey.GetValue(DisplayVersion);
                        object valueInstallPath = subkey.GetValue(InstallPath);
                        if (valueDisplayVersion == null || valueInstallPath == null)
                            continue;
                        geomagicDesignXAppDefinition.InstallPath = valueInstallPath.ToString();
                        geomagicDesignXAppDefinition.GeomagicDesignXVersion = valueDisplayVersion.ToString();
                        list.Add(geomagicDesignXAppDefinition);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return list;
        }
    }
}
