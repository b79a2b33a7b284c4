/*
 * CreateNewAnalyzer takes exactly the parameters of IGTLicAnalyzer.Init, so callers get an
 * analyzer without naming its concrete type.
 */
namespace GARDENOR.Shared.DApp.Creo.License;

public interface IGTLicAnalyzerFactory
{
    IGTLicAnalyzer CreateNewAnalyzer(List<string> baseLic, List<string> features, string pfPlStatusExe,
        Dictionary<string, string> licTranslate, string server, GTAbstractPtcLicenseContext context,
        Action<bool> callback);
}
