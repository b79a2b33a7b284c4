/*
 * License context for the gardenor_solid_works feature whose education check starts out false and
 * becomes true after InitEducationMode.
 */
using GARDENOR.Shared.DApp.Generic;
using Shared.License;

namespace GARDENOR.Shared.DApp.SolidWorks {
    public class GTSolidWorksLicenseContext : GTAbstractLicenseContext {
        public GTSolidWorksLicenseContext() {
            //default
            CheckEducationFunction = () => false;
        }

        public override string GetFeature() {
            return "gardenor_solid_works";
        }

        /// <summary>
        /// After this call, HasEducationLicense returns true and CheckEducationLicenseContext
        /// passes even in education mode.
        /// </summary>
        internal void InitEducationMode(string licEntry) {
            CheckEducationFunction = () => true;
        }
    }
}
