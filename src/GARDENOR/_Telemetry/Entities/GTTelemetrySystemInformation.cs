/*
 * Gathers the machine's drives and video controllers at construction, so each new instance queries
 * the system again. GTTelemetryProxy.SendDiskAndGraphicInfo reads both lists and queues every
 * entry. An entry that can't be read is dropped silently, so either list may come back shorter
 * than the hardware present, or empty.
 */
using System.IO;
using System.Management;

namespace GARDENOR._Telemetry.Entities;

internal class GTTelemetrySystemInformation
{
    public List<GTTelemetryDiskInfo> Disks { get; set; } = [];
    public List<GTTelemetryGraphicCards> GraphicCards { get; set; } = [];

    public GTTelemetrySystemInformation()
    {
        // Fetch Drive Information
        foreach (var drive in DriveInfo.GetDrives())
            if (drive.IsReady)
                try
                {
                    Disks.Add(new GTTelemetryDiskInfo(drive.Name,
                        drive.DriveType.ToString(),
                        drive.VolumeLabel,
                        drive.DriveFormat,
                        $"{drive.TotalSize / (1024 * 1024 * 1024)} GB",
                        $"{drive.TotalFreeSpace / (1024 * 1024 * 1024)} GB"));
                }
                catch
                {
                }

        // Fetch Graphic Card Information
        var videoControllerInfo = new ManagementObjectSearcher("select * from Win32_VideoController");

        foreach (ManagementObject queryObj in videoControllerInfo.Get())
            try
            {
                // A WMI property with no value comes back null, and calling ToString on it throws.
                // The catch below then drops that whole controller, not just the one field.
                GraphicCards.Add(new GTTelemetryGraphicCards(queryObj["Name"].ToString(),
                    queryObj["DeviceID"].ToString(),
                    queryObj["AdapterRAM"].ToString(),
                    queryObj["AdapterDACType"].ToString(),
                    queryObj["Monochrome"].ToString(),
                    queryObj["InstalledDisplayDrivers"].ToString(),
                    queryObj["DriverVersion"].ToString(),
                    queryObj["VideoProcessor"].ToString(),
                    queryObj["VideoArchitecture"].ToString(),
                    queryObj["VideoMemoryType"].ToString()));
            }
            catch
            {
            }
    }
}
