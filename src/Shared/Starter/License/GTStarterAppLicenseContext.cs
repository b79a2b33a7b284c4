/*
 * A license context that requests a fixed feature name and whose education check returns false.
 */
using Shared.License;

namespace Shared.Starter.License;

public class GTStarterAppLicenseContext : GTAbstractLicenseContext
{
    public GTStarterAppLicenseContext() => CheckEducationFunction = () => false;

    public override string GetFeature() => "gardenor_adv_ext";
}
