/*
 * Describes one Geomagic Design X installation. InstallPath supplies both the working directory
 * and the executable path. The version string is cut into release and version parts, which are
 * parsed into numbers for comparison. FindAll yields nothing and both range checks accept any
 * bound, so the definition does no discovery or filtering itself. InstallPath and
 * GeomagicDesignXVersion must be set before the path and version methods are used.
 */
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Util;
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.GeomagicDesignX
{
    public class GTGeomagicDesignXAppDefinition : GTAbstractDefinition, IGTGeomagicDesignXDefinition
    {
        private const string ExeFile = @"GeomagicDesignX.exe";

        public string GeomagicDesignXVersion { get; set; }

        public string InstallPath { get; set; }

        public GTGeomagicDesignXAppDefinition()
        {
            AutoGroup = new GTProjectGroup("GeomagicDesignX", GTAutoGroupPositions.GeomagicDesignX, true,
                new GTGenericProjectCreator(), GTGroupType.Project);

            Name = "GeomagicDesignX";
            SoftwareType = "GeomagicDesignX";
        }

        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return new List<IGTAppDefinition>(0);
        }

        public override long GetComparableRelease()
        {
            var tRelease = GetRelease();
            var tSplit = tRelease.Split('.');
            try
            {
                // Release "2.5" splits into 2 and 5, giving 2*1000 + 5*100 = 2500; a missing or
                // non-numeric part returns 0 instead.
                return (int.Parse(tSplit[0]) * 1000) + int.Parse(tSplit[1]) * 100L;
            }
            catch
            {
                return 0;
            }
        }

        public override long GetComparableVersion()
        {
            try
            {
                return long.Parse(GetVersion());
            }
            catch
            {
                return 0;
            }
        }

        public string GetRelease()
        {
            // A string of length 5 or less, such as "2.5.1", gives release "2.5" and version "1";
            // longer strings give their first four characters for both.
            if (GeomagicDesignXVersion.Length <= 5)
                return GeomagicDesignXVersion.Substring(0, 3);
            return GeomagicDesignXVersion.Substring(0, 4);
        }

        public string GetVersion()
        {
            if (GeomagicDesignXVersion.Length <= 5)
                return GeomagicDesignXVersion.Substring(4);
            return GeomagicDesignXVersion.Substring(0, 4);
        }

        public override bool IsHigherThan(string lowest)
        {
            // Any bound is accepted, so range checks never exclude this definition.
            return true;
        }

        public override bool IsLowerThan(string highest)
        {
            return true;
        }

        public string GetExecFile()
        {
            return GTFileUtil.PathCombine(InstallPath, ExeFile);
        }

        public string GetExecutionDir()
        {
            return InstallPath;
        }

        public string GetInstallDir()
        {
            return InstallPath;
        }
    }
}
