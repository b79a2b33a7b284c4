
/*
 * Fixes the release 18.1 drafting definition: "18.1" goes to the base and 18.1 becomes the
 * comparable version.
 */
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting181Definition : GTAbstractDraftingAppDefinition
    {
        private const double ReleaseNumber = 18.1;
        private const string ReleaseString = "18.1";

        public GTDrafting181Definition()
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
            return obj is GTDrafting181Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
