/*
 * Shared version and registry handling for newer Creo strategies: it turns dotted release strings
 * into longs for ordering, finds installations under registry keys named after the definition, and
 * fills a definition from an installation folder. GetComparableVersion reads Definition.Release,
 * so it only yields a meaningful number after the release has been set, for instance by SetByPath.
 */
using System;
using System.Linq;
using System.Diagnostics;
using GARDENOR.Shared.DApp.Generic;
using Api.Enums.SUT;
using System.Collections.Generic;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Util;
using Shared.Extensions;

namespace GARDENOR.Core.DApp.Creo
{
    class GTCreoNewStrategy : GTAbstractCreoStrategy
    {
        public override long ConvertToComparableVersion(string version)
        {
            var parts = version.Split('.');
            // Anything other than exactly four dot-separated parts compares as 0, below every
            // parsed version, while non-numeric parts make int.Parse throw instead.
            if (parts.Length != 4)
            {
                return 0;
            }

            // Each of the four parts gets three decimal digits and the build suffix five, so parts
            // up to 999 stay in their own position; the arithmetic is done in long.
            long mapped = ((int.Parse(parts[0]) * 1000L + int.Parse(parts[1])) * 1000L + int.Parse(parts[2])) * 1000L;
            var parts2 = parts[3].Split('_');
            mapped = (mapped + int.Parse(parts2[0])) * 100000L;
            return parts2.Length == 2 ? mapped + int.Parse(parts2[1]) : mapped;
        }

        public override long GetComparableVersion()
        {
            return ConvertToComparableVersion(Definition.Release);
        }

        public override string GetWtTemplate()
        {
            return "GARDENOR.Resources.db3.vm";
        }

        public override IEnumerable<IGTAppDefinition> ReadRegistry()
        {
            
            var definitionList = new List<IGTAppDefinition>();
            foreach (var loc in RegistryLocations)
            {
                // Errors for one registry location are swallowed so that the remaining locations
                // are still read.
                try
                {
                    var key = loc + Definition.Name;
                    // A missing key yields an empty array, and only non-empty subkey names that
                    // start with the definition's release are passed on.
                    var values = GTRegistryReaderUtil
                        .GetSubKeyNames(GTRegistryReaderUtil.ReadLocalMachine(key)
                        )?.Where(x => !x.IsEmpty() && x.StartsWith(Definition.Release)).ToArray()
                        ?? Array.Empty<string>();


                    ApplyRegistryValues(definitionList, key, values);
                }
                catch
                {
                    // ignored
                }
            }

            return definitionList;
        }

        public override void SetByPath(string path)
        {
            SetProperty(Definition, "CommonFilesLocation", GTFileUtil.PathCombine(path, "Common Files"));

            SetProperty(Definition, "InstallDir", GTFileUtil.PathCombine(path, Definition.AppId.GetApplicationTypeAttribute()));
            SetProperty(Definition, "InstallLocation", GTFileUtil.PathCombine(path, Definition.AppId.GetApplicationTypeAttribute()));
            SetProperty(Definition, "DisplayName", "PTC " + Definition.AppId.GetStringAttribute());
            // Release is set last, from xtop.exe's product version, so if that file is missing the
            // call throws after the earlier properties have already been set.
            SetProperty(Definition, "Release", FileVersionInfo.GetVersionInfo(GTFileUtil.PathCombine(
                path,
                "Common Files", "x86e_win64",
                "obj", "xtop.exe")).ProductVersion);
        }

        public override void WritePsfKey(GTCreoApp app, string gardenorPsf)
        {
            WriteOldPsfKey(app, gardenorPsf);
        }
    }
}
