/*
 * A license context for the same fixed feature name that reports no education license and refuses
 * to switch to education.
 */
using Shared.License;

namespace Shared.Starter.License;

public class GTSubscriptionLicenseContext : GTAbstractLicenseContext
{
    public override string GetFeature() => "gardenor_adv_ext";

    public override bool HasEducationLicense() => false;

    public override bool SwitchToEducation() => false;
}
