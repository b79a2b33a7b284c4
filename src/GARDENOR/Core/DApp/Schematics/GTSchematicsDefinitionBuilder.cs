/*
 * Finds an installed Schematics version in the local-machine registry. If the native 64-bit key
 * exists, NewStrategy reads one level of subkeys under it. Otherwise OldStrategy reads two levels
 * under the WOW6432Node key. Each strategy takes the last subkey name in the returned order at
 * each level and reads InstallDir and Release there. It adds at most one definition, and only when
 * every value it looks for is present. Any exception ends the search with the list as it stood.
 */
namespace GARDENOR.Core.DApp.Schematics;

#nullable enable

using System.Collections.Generic;
using Shared.DApp.Generic;
using global::Shared.DApp.Generic;
using global::Shared.Util;

internal class GTSchematicsDefinitionBuilder : GTAutoProjectDefinitionBuilder
{
    #region Private fields

    /// <summary>
    /// These are the value names read from the version subkey.
    /// </summary>
    private const string InstallDir = "InstallDir";
    private const string Key = @"SOFTWARE\WOW6432Node\PTC\PTC Creo Schematics";
    private const string Key64 = @"SOFTWARE\PTC\PTC Creo Schematics";
    private const string Release = "Release";
    private const string Shipcode = "Shipcode";

    #endregion Private fields


    #region Protected methods

    protected override List<IGTAppDefinition> DoCreate()
    {
        return ReadRegistry();
    }

    #endregion Protected methods


    #region Private methods

    private static void NewStrategy(List<IGTAppDefinition> list)
    {
        var root = GTRegistryReaderUtil.ReadLocalMachine(Key64);
        if (root is null)
        {
            return;
        }

        var subKeys = root.GetSubKeyNames();
        if (subKeys.Length == 0)
        {
            return;
        }

        // The last name in GetSubKeyNames order is used. For example, ["7.0", "8.0"] selects
        // "8.0".
        var lastSubKey = subKeys[^1];
        // If this read returns null, the GetValue call below throws, and ReadRegistry catches it.
        var lv2 = GTRegistryReaderUtil.ReadLocalMachine($"{Key64}\\{lastSubKey}");


        // The definition is built before the checks, but it is only added once every value is
        // found.
        var schematicDef = new GTSchematicsAppDefinition();

        // Any missing value ends the method without adding anything.
        if (lv2.GetValue(InstallDir) is not { } installDir)
        {
            return;
        }

        if (lv2.GetValue(Release) is not { } release)
        {
            return;
        }

        if (lv2.GetValue(Release) is not { } shipCode)
        {
            return;
        }

        schematicDef.InstallPath = installDir.ToString();
        schematicDef.Shipcode = shipCode.ToString();
        schematicDef.SchematicsRelease = release.ToString();

        // This is the only place NewStrategy adds to the list, so at most one definition comes
        // from here.
        list.Add(schematicDef);
    }

    private static void OldStrategy(List<IGTAppDefinition> list)
    {
        var root = GTRegistryReaderUtil.ReadLocalMachine(Key);

        if (root is null)
        {
            return;
        }

        var subKeys = root.GetSubKeyNames();
        if (subKeys.Length == 0)
        {
            return;
        }

        var lastSubKey = subKeys[^1];
        var reg = GTRegistryReaderUtil.ReadLocalMachine($@"{Key}\{lastSubKey}");
        var subKeys2 = reg.GetSubKeyNames();
        if (subKeys2.Length == 0)
        {
            return;
        }

        var lastSubKey2 = subKeys2[^1];
        // The path has two levels, for example Key\8.0\M010 when those are the last names at each
        // level.
        var lv2 = GTRegistryReaderUtil.ReadLocalMachine($"{Key}\\{lastSubKey}\\{lastSubKey2}");


        var schematicDef = new GTSchematicsAppDefinition();

        if (lv2.GetValue(InstallDir) is not { } installDir)
        {
            return;
        }

        if (lv2.GetValue(Release) is not { } release)
        {
            return;
        }

        if (lv2.GetValue(Shipcode) is not { } shipcode)
        {
            return;
        }

        schematicDef.InstallPath = installDir.ToString();
        schematicDef.Shipcode = shipcode.ToString();
        schematicDef.SchematicsRelease = release.ToString();

        list.Add(schematicDef);
    }


    private static List<IGTAppDefinition> ReadRegistry()
    {
        var list = new List<IGTAppDefinition>();
        try
        {
            // Only whether the 64-bit key exists decides the strategy; OldStrategy runs only when
            // it is absent.
            var key64 = GTRegistryReaderUtil.ReadLocalMachine(Key64);
            if (key64 is null)
            {
                OldStrategy(list);
            }
            else
            {
                NewStrategy(list);
            }
        }
        catch
        {
            // Each strategy adds its definition only in its last step, so a failed read returns an
            // empty list.
            return list;
        }

        return list;
    }

    #endregion Private methods
}
