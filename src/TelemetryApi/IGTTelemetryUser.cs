/*
 * Telemetry user record. Here User is a string, while the other telemetry rows store User as a
 * long.
 */
namespace TelemetryApi {
    internal interface IGTTelemetryUser {
        string Company { get; set; }
        long Id { get; set; }
        bool Supporter { get; set; }

        string User { get; set; }
    }
}
