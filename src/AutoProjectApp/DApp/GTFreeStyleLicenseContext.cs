using Shared.License;

namespace AutoProjectApp.DApp;

/// <summary>
/// License context for feature gardenor_apps, whose education check always returns false.
/// </summary>
public class GTFreeStyleLicenseContext : GTAbstractLicenseContext
{
    public GTFreeStyleLicenseContext()
    {
        CheckEducationFunction = () => false;
    }

    public override string GetFeature() => "gardenor_apps";
}
