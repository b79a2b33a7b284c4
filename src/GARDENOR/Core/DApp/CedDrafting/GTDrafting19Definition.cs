/*
 * Fixes the release 19 drafting definition: "19.0" goes to the base and 19 becomes the comparable
 * version.
 */
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting19Definition : GTAbstractDraftingAppDefinition
    {
        private const int ReleaseNumber = 19;
        private const string ReleaseString = "19.0";

        public GTDrafting19Definition()
            : base(ReleaseString)
        {
            ComparableVersion = ReleaseNumber;
        }

        /// <summary>
        /// Every instance of this type is equal, which agrees with the hash built from the fixed
        /// version.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GTDrafting19Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
