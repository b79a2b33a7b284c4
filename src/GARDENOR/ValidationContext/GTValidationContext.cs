using GARDENOR.Context;

namespace GARDENOR.ValidationContext;

/// <summary>
///     Aims to store cached Info to avoid heavy resolving via DB
/// </summary>
public class GTValidationContext
{
    /// <summary>
    /// Takes the system environment handler once. The auth requester and project collection can be
    /// set later.
    /// </summary>
    public GTValidationContext(GTSystemEnvHandler systemEnv)
    {
        SystemEnvHandler = systemEnv;
    }

    public string CurrentProjectCollection { get; set; }

    public GTSystemEnvHandler SystemEnvHandler { get; }

    public GTCustomAuthRequester CustomAuthRequester { get; set; }
}
