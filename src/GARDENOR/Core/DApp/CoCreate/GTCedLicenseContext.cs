/*
 * License context for the CED feature: education mode starts off and is switched on by
 * InitEducationMode, while GetFeature names the licensed feature as gardenor_ced.
 */
using Shared.License;

namespace GARDENOR.Core.DApp.CoCreate
{
    public class GTCedLicenseContext : GTAbstractLicenseContext
    {
        public GTCedLicenseContext()
        {
            CheckEducationFunction = () => false;
        }

        public override string GetFeature()
        {
            return "gardenor_ced";
        }

        internal void InitEducationMode(string licEntry)
        {
            CheckEducationFunction = () => true;
        }
    }
}
