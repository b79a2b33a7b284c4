/*
 * Fixes the release 20 drafting definition: "20.0" goes to the base and 20 becomes the comparable
 * version.
 */
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting20Definition : GTAbstractDraftingAppDefinition
    {
        private const int ReleaseNumber = 20;
        private const string ReleaseString = "20.0";

        public GTDrafting20Definition()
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
            return obj is GTDrafting20Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
