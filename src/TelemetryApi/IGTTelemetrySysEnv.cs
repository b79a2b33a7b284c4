/*
 * Telemetry row with a named SysEnv value and its default, per company, user and session.
 */
namespace TelemetryApi;

internal interface IGTTelemetrySysEnv {
    string Company { get; set; }

    string DefaultValue { get; set; }
    string Name { get; set; }

    string SessionId { get; set; }
    long User { get; set; }

    string Value { get; set; }
}
