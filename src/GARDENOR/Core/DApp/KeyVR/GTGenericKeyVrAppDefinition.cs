/*
 * Describes a KeyShot VR install for the app registry. The constructor places it in the KeyShot
 * project group, and every version figure comes from the single CurrentVersion string. FindAll
 * returns nothing, and both range checks accept any bound.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.KeyShot;
using Shared.DApp.Generic;
using Shared.DB.DTO;

namespace GARDENOR.Core.DApp.KeyVR
{
    public class GTGenericKeyVrAppDefinition : GTGenericLuxionAppDefinition
    {
        public string InstallDir { get; set; }

        public GTGenericKeyVrAppDefinition()
        {
            // The group is created per definition with a generic project creator, so each instance
            // brings its own KeyShot group object.
            AutoGroup = new GTProjectGroup("KeyShot", GTAutoGroupPositions.KeyShot, true, new GTGenericProjectCreator(), GTGroupType.Project);
            Name = "KeyShot";
            SoftwareType = "KeyShot";
        }

        public override IEnumerable<IGTAppDefinition> FindAll()
        {
            return new List<IGTAppDefinition>(0);
        }

        /// <summary>
        /// Takes the first two dot-separated parts as major and minor, so "10.2" gives 10*1000 +
        /// 2*100 = 10200. A value with fewer than two parts, or a non-numeric part, throws inside
        /// the try and gives 0.
        /// </summary>
        public override long GetComparableRelease()
        {
            var parts = GetRelease().Split('.');
            try
            {
                return int.Parse(parts[0]) * 1000 + int.Parse(parts[1]) * 100L;
            }
            catch
            {
                return 0L;
            }
        }

        /// <summary>
        /// Only a plain integer string parses, so "10" gives 10 while "10.2" fails and gives 0.
        /// </summary>
        public override long GetComparableVersion()
        {
            try
            {
                return int.Parse(GetVersion());
            }
            catch
            {
                return 0L;
            }
        }

        /// <summary>
        /// This hides the base GetRelease with new, so a caller holding the base type reaches the
        /// base override. Both return CurrentVersion.
        /// </summary>
        public new string GetRelease()
        {
            return CurrentVersion;
        }

        public new string GetVersion()
        {
            return CurrentVersion;
        }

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
