/*
 * Telemetry row that describes one drive for a user. Its total size and free space are strings,
 * and cDate gives the time.
 */
using System;

namespace TelemetryApi;

internal interface IGTTelemetryDiskInfo {
    DateTime cDate { get; set; }
    string DriveDriveFormat { get; set; }

    string DriveDriveType { get; set; }
    string DriveName { get; set; }

    string DriveTotalsizeGb { get; set; }

    string DriveVolumeLabel { get; set; }

    string FreeSpace { get; set; }
    long User { get; set; }
}
