
/*
 * Fixes the release 18 drafting definition: "18.0" goes to the base and 18 becomes the comparable
 * version.
 */
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting18Definition : GTAbstractDraftingAppDefinition
    {
        private const int ReleaseNumber = 18;
        private const string ReleaseString = "18.0";

        public GTDrafting18Definition()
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
			return obj is GTDrafting18Definition;
		}

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
