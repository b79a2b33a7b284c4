/*
 * Describes a KeyShot install as an application definition with its own project group, name and
 * software type. It splits CurrentVersion into a release and a version part. Its version
 * comparisons accept any bound.
 */
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.KeyShot;
using Shared.DApp.Generic;
using Shared.DB.DTO;

namespace GARDENOR.Core.DApp.KeyShot
{
    public class GTGenericKeyShotAppDefinition : GTGenericLuxionAppDefinition
    {
        public GTGenericKeyShotAppDefinition()
        {
            AutoGroup = new GTProjectGroup("KeyShot", GTAutoGroupPositions.KeyShot, true, new GTGenericProjectCreator(), GTGroupType.Project);

            Name = "KeyShot";
            SoftwareType = "KeyShot";
        }

        /// <summary>
        /// Takes the first three characters of CurrentVersion, so "12345" gives "123". A null
        /// CurrentVersion or one shorter than three characters throws.
        /// </summary>
        public string GetRelease()
        {
            return CurrentVersion.Substring(0, 3);
        }

        /// <summary>
        /// Returns the rest after the first three characters, so "12345" gives "45" and "123" gives
        /// an empty string.
        /// </summary>
        public string GetVersion()
        {
            return CurrentVersion.Substring(3);
        }

        /// <summary>
        /// Returns true for any value, so a lower-bound check never excludes this definition.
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
