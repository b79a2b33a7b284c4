/*
 * Fixes the release 20.1 drafting definition: "20.1" goes to the base and 20.1 becomes the
 * comparable version.
 */
namespace GARDENOR.Core.DApp.CedDrafting
{
    class GTDrafting201Definition : GTAbstractDraftingAppDefinition
    {
        private const double ReleaseNumber = 20.1;
        private const string ReleaseString = "20.1";

        public GTDrafting201Definition()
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
            return obj is GTDrafting201Definition;
        }

        public override int GetHashCode()
        {
            return ComparableVersion.GetHashCode();
        }
    }
}
