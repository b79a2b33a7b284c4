/*
 * Configures the shared license context with an education check that always returns false and a
 * fixed feature string.
 */
namespace AutoProjectApp.DApp;

public class GTAutoProjectLicenseContext : Shared.License.GTAbstractLicenseContext 
{
    public GTAutoProjectLicenseContext()
    {
        CheckEducationFunction = () => false ;
    }

    public override string GetFeature()
    {
        return "gardenor_apps";
    }

}
