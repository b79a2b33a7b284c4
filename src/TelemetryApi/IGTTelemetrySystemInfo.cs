/*
 * Telemetry row that describes a user's machine: operating system, processor details, and memory
 * capacity and speed, all as strings. It has no timestamp or session id.
 */
namespace TelemetryApi;

internal interface IGTTelemetrySystemInfo {
    string MachineName { get; set; }
    string MemoryCapacity { get; set; }
    string MemorySpeed { get; set; }
    string OsManufacturer { get; set; }
    string OsName { get; set; }
    string OsVersion { get; set; }

    string OsVersionDetail { get; set; }

    string ProcessorCount { get; set; }
    string ProcessorId { get; set; }
    string ProcessorManufacturer { get; set; }
    string ProcessorName { get; set; }
    long User { get; set; }
}
