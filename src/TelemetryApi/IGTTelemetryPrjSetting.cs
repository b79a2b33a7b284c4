/*
 * Telemetry row with a named project setting's value and its default, per user and session.
 */
namespace TelemetryApi;

internal interface IGTTelemetryPrjSetting {
    string Company { get; set; }

    string DefaultValue { get; set; }
    string Name { get; set; }
    string SessionId { get; set; }
    long User { get; set; }
    string Value { get; set; }
}
