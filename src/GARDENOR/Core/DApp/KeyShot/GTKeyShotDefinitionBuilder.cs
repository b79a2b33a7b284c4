/*
 * Discovers an installed KeyShot from the Windows registry and returns it as a list of zero or one
 * definitions. Under Key, the current user's KeyShotVersion value names a version subkey. That
 * subkey is looked up in the local machine hive first and the current user hive second, and its
 * values fill a GTGenericKeyShotAppDefinition.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.Util;
using Microsoft.Win32;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.KeyShot
{
    internal class GTKeyShotDefinitionBuilder : GTAutoProjectDefinitionBuilder
    {     
        private const string BinFolder = "BinFolder";
        private const string BinName = "BinName";
        private const string CurrentVersion = "CurrentVersion";
        private const string Key = @"Software\Luxion";
        private const string KeyShotVersion = "KeyShotVersion";
        private const string LiveLinkMaxPort = "LiveLinkMaxPort";
        private const string LiveLinkPort = "LiveLinkPort";
        private const string ResourceFolder = "ResourceFolder"; 
        private const string Resources = "Resources";


        protected override List<IGTAppDefinition> DoCreate()
        {
            return ReadRegistry();
        }

        private static List<IGTAppDefinition> ReadRegistry()
        {
            List<IGTAppDefinition> result = new List<IGTAppDefinition>();
            try
            {
                // A missing key or value leaves shotKey null and ends the search with an empty
                // list.
                string shotKey = GTRegistryReaderUtil.ReadCurrentUser(Key, false)?.GetValue(KeyShotVersion)?.ToString();
                if (shotKey == null) return result;
                GTGenericKeyShotAppDefinition shot = new GTGenericKeyShotAppDefinition();
                RegistryKey keyShot = GTRegistryReaderUtil.ReadLocalMachine(Key + @"\" + shotKey) ??
                                      GTRegistryReaderUtil.ReadCurrentUser(Key + @"\" + shotKey, false);
                
                if (keyShot == null) return result;
                // Each value is read as optional here, and a missing one stays null.
                shot.BinFolder = keyShot.GetValue(BinFolder)?.ToString();
                shot.BinName = keyShot.GetValue(BinName)?.ToString();
                shot.CurrentVersion = keyShot.GetValue(CurrentVersion)?.ToString();
                shot.LiveLinkMaxPort = keyShot.GetValue(LiveLinkMaxPort)?.ToString();
                shot.LiveLinkPort = keyShot.GetValue(LiveLinkPort)?.ToString();
                shot.ResourceFolder = keyShot.GetValue(ResourceFolder)?.ToString();
                shot.Resources = keyShot.GetValue(Resources)?.ToString();
                // Only these three values are required: without any of them no definition is
                // returned, while the port and resource values may stay null.
                if (shot.BinFolder is null || shot.BinName is null || shot.CurrentVersion is null) return result;
                result.Add(shot);
            }
            catch
            {
                // ignored
            }

            // Reached after success and after an exception; after an exception the list is empty,
            // because Add is the last step in the try.
            return result;
        }
    }
}
