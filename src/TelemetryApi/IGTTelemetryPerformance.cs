/*
 * Telemetry timing row: a keyed measurement in milliseconds with detail, tied to a session, story
 * line, user and version.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryPerformance {
    DateTime cDate { get; set; }
    string Detail { get; set; }

    string Key { get; set; }

    long Ms { get; set; }

    string SessionId { get; set; }
    long StoryLine { get; set; }
    long User { get; set; }

    string Version { get; set; }
}
