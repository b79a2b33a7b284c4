/*
 * Init takes lists, a translation map, a server, a context and a bool callback, while Do has no
 * parameters or result, so its outcome can only leave through state such as that callback.
 */
namespace GARDENOR.Shared.DApp.Creo.License;

public interface IGTLicAnalyzer
{
    void Do();

    void Init(List<string> baseLic, List<string> features, string pfPlStatusExe,
        Dictionary<string, string> licTranslate, string server, GTAbstractPtcLicenseContext context,
        Action<bool> callback);
}
