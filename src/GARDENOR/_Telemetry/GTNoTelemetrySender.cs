/*
 * Stands in for the real sender when telemetry is switched off. Queued data and errors are
 * discarded, and SendUserAsync returns a fresh GTTelemetryUser.
 */
using GARDENOR._Telemetry.Entities;
using GARDENORTelemetry.Entities;

namespace GARDENOR._Telemetry;

internal class GTNoTelemetrySender : IGTTelemetrySender
{
    public void EnqueueTelemetryData(GTAbstractTelemetryData telemetryData)
    {
    }

    public void SendErrorAsync(GTTelemetryError data)
    {
    }

    public Task<GTTelemetryUser> SendUserAsync(GTTelemetryUser user)
    {
        return Task.FromResult(new GTTelemetryUser());
    }
}
