/*
 * Telemetry row that records a product, its version and details for a company, user and session.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryInventar {
    DateTime cDate { get; set; }

    string Company { get; set; }
    string Details { get; set; }

    string Product { get; set; }

    string SessionId { get; set; }
    long User { get; set; }

    string Version { get; set; }
}
