/*
 * Defines the telemetry records. The user record carries the Windows user name and a company tag
 * built from a network adapter's physical address. Each session record class is tied to one
 * service function URL and carries the session, user, assembly version and UTC creation time. Each
 * record passes its URL to GTAbstractTelemetryData, whose Url can redirect it to another server.
 */
using System.Net.NetworkInformation;
using System.Reflection;
using GARDENOR._Telemetry.Entities;
using TelemetryApi;

namespace GARDENORTelemetry.Entities;

public class GTTelemetryUser : IGTTelemetryUser
{
    public string Company { get; set; }
    public long Id { get; set; }
    public bool Supporter { get; set; }
    public string User { get; set; }

    /// <summary>
    /// The company is told apart by the address of the first active network adapter.
    /// </summary>
    public void Init()
    {
        User = Environment.UserName;
        var nic = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        // The address bytes are joined as upper-case hex pairs, so bytes 0A and 1B give 0A:1B. An
        // adapter that has no address bytes yields an empty string. Which adapter counts as first
        // follows the order that GetAllNetworkInterfaces returns.
        Company = nic == null ? "00:00:00:00:00:00" : string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
    }
}

/// <summary>
/// Company, SessionId and User are not set here; whoever fills the record supplies them.
/// </summary>
public abstract class GTTelemetrySessionData(string url) : GTAbstractTelemetryData(url)
{
    public string Company { get; set; }
    public string SessionId { get; set; }
    public long User { get; set; }
    /// <summary>
    /// This is the version of the assembly that contains this code, read when the record is
    /// created, or null if it has none.
    /// </summary>
    public string Version { get; set; } = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
    /// <summary>
    /// The timestamp records the UTC time at construction, not the time of sending.
    /// </summary>
    public DateTime cDate { get; set; } = DateTime.UtcNow;
}

public class GTTelemetryError(string error, string reason, string location)
    : GTTelemetrySessionData("https://telemetry.example/api/SendError?code=YOUR_FUNCTION_KEY"), IGTTelemetryError
{
    public string Error { get; set; } = error;
    public string Location { get; set; } = location;
    public string Reason { get; set; } = reason;
    /// <summary>
    /// StoryLine stays 0 unless it is set.
    /// </summary>
    public long StoryLine { get; set; }
}

public class GTTelemetryInventar() : GTTelemetrySessionData("https://telemetry.example/api/SendInventar?code=YOUR_FUNCTION_KEY"), IGTTelemetryInventar
{
    public string Details { get; set; }
    public string Product { get; set; }
}

public class GTTelemetryPerformance() : GTTelemetrySessionData("https://telemetry.example/api/SendPerformance?code=YOUR_FUNCTION_KEY"), IGTTelemetryPerformance
{
    public string Detail { get; set; }
    public string Key { get; set; }
    public long Ms { get; set; }
    public long StoryLine { get; set; }
}

public class GTTelemetryStoryLine() : GTTelemetrySessionData("https://telemetry.example/api/SendStoryLine?code=YOUR_FUNCTION_KEY"), IGTTelemetryStoryLine
{
    public string Key { get; set; }
    public long StoryLine { get; set; }
    public string Value { get; set; }
}

public class GTTelemetryPrjSetting() : GTTelemetrySessionData("https://telemetry.example/api/SendPrjSetting?code=YOUR_FUNCTION_KEY"), IGTTelemetryPrjSetting
{
    public string DefaultValue { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}

public class GTTelemetrySysSetting() : GTTelemetrySessionData("https://telemetry.example/api/SendSysSetting?code=YOUR_FUNCTION_KEY"), IGTTelemetrySysEnv
{
    public string DefaultValue { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}
