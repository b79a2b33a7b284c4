/*
 * Holds one drive's description as preformatted strings, ready to be queued and posted to the
 * disk-info endpoint. The proxy fills in User before queuing it.
 */
using System.Text.Json.Serialization;
using TelemetryApi;

namespace GARDENOR._Telemetry.Entities;

public class GTTelemetryDiskInfo : GTAbstractTelemetryData, IGTTelemetryDiskInfo
{
    [JsonIgnore] private const string SendDiskInfoUrl =
        "https://telemetry.example/api/SendDiskInfo?code=YOUR_FUNCTION_KEY";

    /// <summary>
    /// The constructor copies its six arguments without checking them. GTTelemetrySystemInformation
    /// passes drive properties that are already formatted, with sizes such as "465 GB".
    /// </summary>
    public GTTelemetryDiskInfo(string driveName, string driveDriveType, string driveVolumeLabel, string driveDriveFormat, string driveTotalsizeGb, string freeSpace) : base(SendDiskInfoUrl)
    {
        DriveDriveFormat = driveDriveFormat;
        DriveDriveType = driveDriveType;
        DriveName = driveName;
        DriveTotalsizeGb = driveTotalsizeGb;
        DriveVolumeLabel = driveVolumeLabel;
        FreeSpace = freeSpace;
    }

    public string DriveDriveFormat { get; set; }
    public string DriveDriveType { get; set; }

    [JsonConverter(typeof(GTObfuscateStringConverter))]
    public string DriveName { get; set; }

    public string DriveTotalsizeGb { get; set; }

    [JsonConverter(typeof(GTObfuscateStringConverter))]
    public string DriveVolumeLabel { get; set; }

    public string FreeSpace { get; set; }
    public long User { get; set; }
    public DateTime cDate { get; set; } = DateTime.UtcNow;
}
