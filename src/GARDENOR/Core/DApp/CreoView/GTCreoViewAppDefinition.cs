/*
 * Describes one Creo View installation located by InstallPath: the executable is bin\pview.exe
 * below it, and the release string is that file's product version. GetComparableRelease turns the
 * release into a number for ordering. The constructor places the definition in the Creo View
 * project group with a generic project creator.
 */
using System.Collections.Generic;
using System.Diagnostics;

using Shared;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Util;
using GARDENOR.Shared.DApp.Generic;

// ReSharper disable RedundantExtendsListEntry
// ReSharper disable InconsistentNaming
namespace GARDENOR.Core.DApp.CreoView
{
    public class GTCreoViewAppDefinition: GTAbstractDefinition, IGTCreoViewDefinition

    {
        public string InstallPath { get; set; }

        private const string ExeFile = "pview.exe";

        public GTCreoViewAppDefinition()
        {
            AutoGroup = new GTProjectGroup("Creo View",
                GTAutoGroupPositions.CreoView, true, new GTGenericProjectCreator(), GTGroupType.Project);
            Name = "Creo View";
            SoftwareType = "Creo View";
        }


        public override IEnumerable<IGTAppDefinition?> FindAll()
        {
            // Yields an empty list, so discovery through this method finds no installations.
            return new List<IGTAppDefinition?>(0);
        }

        public override long GetComparableRelease()
        {
            // Called before the try, so a missing executable or a null product version fails here
            // and propagates; GetComparableVersion catches that and returns 0.
            string release = this.GetRelease();
            string[] split = release.Split('.');

            try
            {
                return ((int.Parse(split[0]) * 1000) + (int.Parse(split[1]) * 100));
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
                return GetComparableRelease();
            }
            catch
            {
                return 0;
            }
        }

        public string GetExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), ExeFile);
        }

        public string GetExecutionDir()
        {
            return GTFileUtil.PathCombine(InstallPath, "bin");
        }

        public string GetInstallDir()
        {
            return InstallPath;
        }

        public string GetRelease()
        {
            string filePath = GetExecFile();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
            return fileVersionInfo.ProductVersion;
        }

        public string GetVersion()
        {
            return GetRelease();
        }

        /// <summary>
        /// Accepts any bound; IsLowerThan does the same.
        /// </summary>
        public override bool IsHigherThan(string lowest)
        {
            return true;
        }

        public override bool IsLowerThan(string highest)
        {
            return true;
        }
    }
}
