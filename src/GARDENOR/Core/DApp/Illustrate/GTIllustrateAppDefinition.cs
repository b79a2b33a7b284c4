/*
 * Describes an Illustrate installation by its executable name, version string and install path,
 * and turns the version string into comparable numbers. The release is the first four characters
 * of IllustrateVersion, with its major part lowered by seven when it has the form major.minor. The
 * version is everything from the sixth character on. Both comparable values are major*1000 +
 * minor*100, and 0 when parsing fails.
 */
using System;
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Util;

namespace GARDENOR.Core.DApp.Illustrate
{
    public class GTIllustrateAppDefinition : GTAbstractDefinition, IGTIllustrateDefinition
    {

        public string Executable { get; set; }
        public string IllustrateVersion { get; set; }
        public string InstallPath { get; set; }

        public GTIllustrateAppDefinition()
        {
            AutoGroup = new GTProjectGroup("Illustrate", GTAutoGroupPositions.Illustrate, true, new GTGenericProjectCreator(), GTGroupType.Project);
            Name = "Illustrate";
            SoftwareType = "Illustrate";
        }

        /// <summary>
        /// Returns an empty list, so a search through this definition yields nothing further.
        /// </summary>
        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return new List<IGTAppDefinition>(0);
        }

        public override long GetComparableRelease()
        {
            string[] splVersion = GetRelease().Split('.');

            try
            {
                // Example: release "10.0" gives 10*1000 + 0*100 = 10000; a release without a dot
                // makes index 1 throw, and the result is 0.
                return int.Parse(splVersion[0]) * 1000 + (int.Parse(splVersion[1])) * 100;
            }
            catch
            {
                return 0;
            }
        }

        public override long GetComparableVersion()
        {
            string[] splVersion = GetVersion().Split('.');

            try
            {
                // Example: version "2.5" gives 2*1000 + 5*100 = 2500.
                return (int.Parse(splVersion[0])) * 1000 + (int.Parse(splVersion[1])) * 100;
            }
            catch
            {
                return 0;
            }
        }

        public string GetRelease()
        {
            string release = IllustrateVersion.Substring(0, 4);
            string[] releaseParts = release.Split('.');
            if (releaseParts.Length != 2) return release;

            return GetCorrectedVersion(releaseParts);
        }

        public string GetVersion()
        {
            return IllustrateVersion.Substring(5);
        }

      

        /// <summary>
        /// Accepts every bound, so a version range check never rejects this definition.
        /// </summary>
        public override bool IsHigherThan(string lowest)
        {
            return true;
        }

        public override bool IsLowerThan(string highest)
        {
            return true;
        }
        public string? GetExecFile()
        {
            // Joins InstallPath, "bin" and Executable in that order.
            string execFolder = GTFileUtil.PathCombine(InstallPath, "bin", Executable);
            return execFolder;
        }

        public string? GetExecutionDir()
        {
            string execFolder = InstallPath;
            return execFolder;
        }

        public string GetInstallDir() => InstallPath;
        
    
        private static string GetCorrectedVersion(IReadOnlyList<string> vParts)
        {
            try
            {
                // For ["17","0"] this returns "10.0"; a non-numeric major part falls back to the
                // two parts joined unchanged.
                return $"{int.Parse(vParts[0]) - 7}.{vParts[1]}";
            }
            catch
            {
                return vParts[0] + '.' + vParts[1];
            }
        }
    }
}
