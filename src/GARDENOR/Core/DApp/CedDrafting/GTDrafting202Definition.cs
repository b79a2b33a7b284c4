/*
 * Fixes the release 20.2 drafting definition: "20.2" goes to the base and 20.2 becomes the
 * comparable version.
 */
namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting202Definition : GTAbstractDraftingAppDefinition
    {
        private const double ReleaseNumber = 20.2;
        private const string ReleaseString = "20.2";

        public GTDrafting202Definition()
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
            return obj is GTDrafting202Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
