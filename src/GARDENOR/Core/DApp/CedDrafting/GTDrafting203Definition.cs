/*
 * Fixes the release 20.3 drafting definition: "20.3" goes to the base and 20.3 becomes the
 * comparable version.
 */
namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting203Definition : GTAbstractDraftingAppDefinition
    {
        private const double ReleaseNumber = 20.3;
        private const string ReleaseString = "20.3";

        public GTDrafting203Definition()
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
            return obj is GTDrafting203Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
