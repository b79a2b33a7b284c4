
/*
 * Fixes the release 17 drafting definition: "17.0" goes to the base and 17 becomes the comparable
 * version.
 */
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting17Definition : GTAbstractDraftingAppDefinition
    {
        private const int ReleaseNumber = 17;
        private const string ReleaseString = "17.0";

        public GTDrafting17Definition()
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
			return obj is GTDrafting17Definition;
		}

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
