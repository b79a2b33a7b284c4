/*
 * Telemetry row that describes a user's graphics adapter. Every hardware field, RAM included, is a
 * string, and the row has no cDate or SessionId.
 */
namespace TelemetryApi;

internal interface IGTTelemetryGraphicCards {
    string AdapterDacType { get; set; }
    string AdapterRam { get; set; }

    string DeviceId { get; set; }
    string DriverVersion { get; set; }

    string InstalledDisplayDrivers { get; set; }

    string Monochrome { get; set; }
    string Name { get; set; }
    long User { get; set; }

    string VideoArchitecture { get; set; }

    string VideoMemoryType { get; set; }
    string VideoProcessor { get; set; }
}
