using System.Text.Json.Serialization;
using Shared.Extensions;

namespace GARDENOR._Telemetry.Entities;

/// <summary>
/// Base of the data sent to the telemetry service; Url is the service function that takes it.
/// </summary>
public abstract class GTAbstractTelemetryData(string url)
{
    /// <summary>
    /// GARDENOR_TELEMETRY_SERVER (scheme and host) replaces the server that the URLs name.
    /// </summary>
    public const string ServerVariable = "GARDENOR_TELEMETRY_SERVER";

    [JsonIgnore]
    public string Url => ResolveUrl(url);

    public static string ResolveUrl(string url)
    {
        var server = Environment.GetEnvironmentVariable(ServerVariable);
        return server.IsEmpty() ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
    }
}
