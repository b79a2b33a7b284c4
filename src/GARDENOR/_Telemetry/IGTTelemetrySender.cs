/*
 * Queues telemetry data and sends errors and users; SendUserAsync's task result may be null.
 */
using System.Threading.Tasks;
using GARDENOR._Telemetry.Entities;
using GARDENORTelemetry.Entities;

namespace GARDENOR._Telemetry;

public interface IGTTelemetrySender
{
    void EnqueueTelemetryData(GTAbstractTelemetryData telemetryData);
    void SendErrorAsync(GTTelemetryError data);
    Task<GTTelemetryUser?> SendUserAsync(GTTelemetryUser user);
}
