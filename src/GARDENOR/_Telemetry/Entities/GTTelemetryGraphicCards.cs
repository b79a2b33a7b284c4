/*
 * Describes one video controller as plain strings for the graphic-card endpoint.
 * GTTelemetrySystemInformation creates it from a WMI Win32_VideoController row, and the proxy sets
 * User before queuing it.
 */
using Newtonsoft.Json;
using TelemetryApi;

namespace GARDENOR._Telemetry.Entities;

public class GTTelemetryGraphicCards : GTAbstractTelemetryData, IGTTelemetryGraphicCards
{
    [JsonIgnore] private const string SendGraphicCardInfoUrl =
        "https://telemetry.example/api/SendGraphicCardInfo?code=YOUR_FUNCTION_KEY";

    /// <summary>
    /// The parameters follow the order in which GTTelemetrySystemInformation reads the WMI
    /// properties. The properties below are declared alphabetically, so a new field has to be added
    /// in both places.
    /// </summary>
    public GTTelemetryGraphicCards(string name, string deviceId, string adapterRam, string adapterDacType, string monochrome, string installedDisplayDrivers, string driverVersion, string videoProcessor, string videoArchitecture, string videoMemoryType) : base(SendGraphicCardInfoUrl)
    {
        Name = name;
        DeviceId = deviceId;
        AdapterRam = adapterRam;
        AdapterDacType = adapterDacType;
        Monochrome = monochrome;
        InstalledDisplayDrivers = installedDisplayDrivers;
        DriverVersion = driverVersion;
        VideoProcessor = videoProcessor;
        VideoArchitecture = videoArchitecture;
        VideoMemoryType = videoMemoryType;
    }

    public string AdapterDacType { get; set; }
    /// <summary>
    /// AdapterRam holds the raw WMI value as text, unscaled.
    /// </summary>
    public string AdapterRam { get; set; }
    public string DeviceId { get; set; }
    public string DriverVersion { get; set; }
    public string InstalledDisplayDrivers { get; set; }
    public string Monochrome { get; set; }
    public string Name { get; set; }
    public long User { get; set; }
    public string VideoArchitecture { get; set; }
    public string VideoMemoryType { get; set; }
    public string VideoProcessor { get; set; }
}
