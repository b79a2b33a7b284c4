/*
 * Telemetry row with processor and memory usage as strings, tied to a user, session and story
 * line.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryAppInfos {
    DateTime cDate { get; set; }

    string ProcessorUsage { get; set; }
    string SessionId { get; set; }
    long StoryLine { get; set; }
    string UsedMemory { get; set; }
    long User { get; set; }
}
