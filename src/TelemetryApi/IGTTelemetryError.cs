/*
 * Telemetry row for an error: what and where it happened, its reason, company, version, session
 * and story line, with a timestamp.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryError {
    DateTime cDate { get; set; }

    string Company { get; set; }
    string Error { get; set; }
    string Location { get; set; }

    string Reason { get; set; }
    string SessionId { get; set; }
    long StoryLine { get; set; }
    long User { get; set; }

    string Version { get; set; }
}
