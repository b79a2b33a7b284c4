using System.Collections.Concurrent;
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using GARDENOR._Telemetry.Entities;
using GARDENOR.Context;
using GARDENORTelemetry.Entities;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using NLog;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR._Telemetry;

internal class GTTelemetrySender : IGTTelemetrySender
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// Lazy, so the database context is only created when the first error report needs its file.
    /// </summary>
    private readonly Lazy<GARDENOR.ValidationContext.GTSutDatabaseContext> _dbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly CancellationTokenSource _cts;
    private readonly Task _processingTask;

    private readonly ConcurrentQueue<GTAbstractTelemetryData> _telemetryQueue = new();

    public GTTelemetrySender(CancellationTokenSource cts)
    {
        _cts = cts;
        // The loop starts as soon as the sender exists, so data enqueued at any time is picked up.
        _processingTask = Task.Run(() => ProcessQueue(_cts.Token));
        // Shutdown runs for GTPreShutdownMessage and blocks until the loop has exited.
        GTMessenger.Register<GTPreShutdownMessage>(this, Shutdown);
    }

    public async Task<GTTelemetryUser> SendUserAsync(GTTelemetryUser user)
    {
        var response = await SendMessage(user, GTAbstractTelemetryData.ResolveUrl("https://telemetry.example/api/SendUser?code=YOUR_FUNCTION_KEY"));
        if (response.IsSuccessStatusCode)
        {
            var responseString = await response.Content.ReadAsStringAsync();
            // A successful reply is expected to be a JSON object whose "message" entry holds the
            // user as a nested JSON string, so it is parsed twice. A reply without that entry
            // throws KeyNotFoundException to the caller.
            var responseValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
            return JsonConvert.DeserializeObject<GTTelemetryUser>(responseValues!["message"]);
        }

        Logger.Debug($"Failed to send user. Status code: {response.StatusCode}");
        return new GTTelemetryUser();
    }

    public void EnqueueTelemetryData(GTAbstractTelemetryData telemetryData)
    {
        _telemetryQueue.Enqueue(telemetryData);
    }

    /// <summary>
    /// Because the method is async void, callers can't await it or see its errors. Every failure,
    /// including reading the database file, ends in the catch below and is only logged.
    /// </summary>
    public async void SendErrorAsync(GTTelemetryError error)
    {
        try
        {
        using HttpClient client = new();
        using MultipartFormDataContent content = new();

        var dbPath = _dbContextLazy.Value.Db.DatabasePath;
        // The whole database file is read into memory and sent as the "file" part, next to the
        // "json" part holding the error.
        var byteContent = new ByteArrayContent(File.ReadAllBytes(dbPath));
        byteContent.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data");
        content.Add(byteContent, "file", Path.GetFileName(dbPath) ?? string.Empty);

        JsonSerializerOptions options = new()
        {
            Converters = { new GTObfuscateStringConverter() }
        };

        var json = JsonSerializer.Serialize(error, options);
        // The error JSON is Base64 text of its UTF-8 bytes, even though it is labelled
        // application/json.
        var jsonContent = new StringContent(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)),
            Encoding.UTF8,
            "application/json");

        content.Add(jsonContent, "json");

        await client.PostAsync(error.Url, content);
        }
        catch (Exception e)
        {
            Logger.Debug($"Failed to send error. {e.Message}");
        }
    }

    /// <summary>
    /// Every string property passes through the masking converter before the JSON is
    /// Base64-encoded. A new HttpClient is created and disposed for each call. The returned
    /// response is not checked here.
    /// </summary>
    public async Task<HttpResponseMessage> SendMessage(object message, string url)
    {
        using HttpClient client = new();

        JsonSerializerOptions options = new()
        {
            Converters = { new GTObfuscateStringConverter() }
        };

        var json = JsonSerializer.Serialize(message, options);
        var content = new StringContent(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)),
            Encoding.UTF8,
            "application/json");

        var response = await client.PostAsync(url, content);
        return response;
    }

    public void StopProcessing()
    {
        // This cancels the token source shared with GTTelemetryProxy, which also stops its comm
        // server. Wait then blocks the caller until the queue loop ends.
        _cts.Cancel();
        _processingTask.Wait();
    }

    private async Task ProcessQueue(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
            if (_telemetryQueue.TryDequeue(out var telemetryData))
                try
                {
                    await SendTelemetryDataAsync(telemetryData);
                }
                catch (Exception e)
                {
                    Logger.Debug($"Failed to send telemetry data. {e.Message}");
                }
            else
                await Task.Delay(100);
    }

    private Task SendTelemetryDataAsync(GTAbstractTelemetryData telemetryData)
    {
        // The endpoint comes from the record's own Url, which each entity sets through its base
        // constructor. Error status codes don't throw, so they are not logged.
        return SendMessage(telemetryData, telemetryData.Url);
    }

    private void Shutdown(object recipient, GTPreShutdownMessage obj)
    {
        StopProcessing();
    }
}
