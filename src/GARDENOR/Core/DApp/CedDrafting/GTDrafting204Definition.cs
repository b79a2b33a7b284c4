/*
 * Fixes the release 20.4 drafting definition: "20.4" goes to the base and 20.4 becomes the
 * comparable version.
 */
namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting204Definition : GTAbstractDraftingAppDefinition
    {
        private const double ReleaseNumber = 20.4;
        private const string ReleaseString = "20.4";

        public GTDrafting204Definition()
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
            return obj is GTDrafting204Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
