/*
 * Telemetry key-value event within a session's story line, with the user, version and timestamp.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryStoryLine {
    DateTime cDate { get; set; }

    string Key { get; set; }

    string SessionId { get; set; }
    long StoryLine { get; set; }
    long User { get; set; }

    string Value { get; set; }

    string Version { get; set; }
}
