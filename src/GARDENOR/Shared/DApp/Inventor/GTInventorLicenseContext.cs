/*
 * Inventor license context: it reports the feature name gardenor_inventor, and its education check
 * returns false until InitEducationMode switches it to true.
 */
using Shared.License;

namespace GARDENOR.Shared.DApp.Inventor;

public class GTInventorLicenseContext : GTAbstractLicenseContext
{
    public GTInventorLicenseContext()
    {
        CheckEducationFunction = () => false;
    }

    public override string GetFeature()
    {
        return "gardenor_inventor";
    }

    internal void InitEducationMode(string licEntry)
    {
        CheckEducationFunction = () => true;
    }
}
