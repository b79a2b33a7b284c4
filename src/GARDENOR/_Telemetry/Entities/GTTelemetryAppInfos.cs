/*
 * Builds one machine snapshot for telemetry. The constructor reads this process's working set and
 * samples total CPU load, and stores both as formatted text. The base class receives the endpoint
 * the snapshot is posted to. Creating an instance blocks the calling thread for about a second.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using TelemetryApi;

namespace GARDENOR._Telemetry.Entities;

public class GTTelemetryAppInfos : GTAbstractTelemetryData, IGTTelemetryAppInfos
{
    [JsonIgnore] private const string SendAppInfoUrl =
        "https://telemetry.example/api/SendAppInfo?code=YOUR_FUNCTION_KEY";

    public GTTelemetryAppInfos() : base(SendAppInfoUrl)
    {
        var usedMemory = Process.GetCurrentProcess().WorkingSet64;

        // The "_Total" instance measures load across the whole machine, not just this process. The
        // first NextValue only primes the rate counter, and the second one averages the load over
        // the one-second pause.
        var counter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
        counter.NextValue(); // Reset the counter
        Thread.Sleep(1000); // Wait a bit for the counter to accumulate data
        var processorUsage = counter.NextValue();

        ProcessorUsage = $"{processorUsage:F2}%";
        // Integer division truncates the value: 157,286,400 bytes becomes "150 MB".
        UsedMemory = $"{usedMemory / 1024 / 1024} MB";
    }

    public string ProcessorUsage { get; set; }
    public string SessionId { get; set; }
    public long StoryLine { get; set; }
    public string UsedMemory { get; set; }
    public long User { get; set; }
    public DateTime cDate { get; set; } = DateTime.UtcNow;
}
