using System.Diagnostics;
using GARDENOR._Telemetry.Entities;
using GARDENOR.Comm;
using GARDENOR.Context;
using GARDENORTelemetry.Entities;
using Microsoft.Extensions.Hosting;
using NLog;
using Shared.DB.Enums;

namespace GARDENOR._Telemetry;

/// <summary>
/// The application's telemetry front end and hosted service. Each Send method stamps the record
/// with the user id, session id and company, and for some records the story-line counter, then
/// hands it to the sender chosen once in the constructor. Starting runs a comm server on the thread
/// pool. Stopping cancels the static token source that the server shares with the real sender, then
/// waits for the server task. _user stays a fresh GTTelemetryUser until SendUserAsync replaces it
/// with the sender's reply.
/// </summary>
public class GTTelemetryProxy : IHostedService
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// This one static source is shared by every instance. The real sender cancels it on shutdown,
    /// which also stops the comm server through its linked token.
    /// </summary>
    private static readonly CancellationTokenSource Cts = new();
    private readonly IGTTelemetrySender _sender;
    private readonly string _sessionId;
    private readonly List<Task> _workersToRun;
    private long _storyline;
    private GTTelemetryUser _user;

    public GTTelemetryProxy()
    {
        // The session id is a new GUID plus a UTC timestamp down to milliseconds, for example
        // "<guid>_20240101120000123".
        _sessionId = $"{Guid.NewGuid()}_{DateTime.UtcNow.ToString("yyyyMMddHHmmssfff")}";
        _workersToRun = [];
        _user = new GTTelemetryUser();

        // The choice is made once at construction. If the Telemetry status is absent, every Send
        // call becomes a no-op.
        if (GTContextProvider.LazyLoadContext.StarterContext.Value.GardeNorStati.Contains(GTGardenorStatus.Telemetry))
            _sender = new GTTelemetrySender(Cts);
        else
            _sender = new GTNoTelemetrySender();
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        await RunTasks(cancellationToken);
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        // TrueForAll is true for an empty list, so when StartAsync never added a worker, stopping
        // returns at once without cancelling.
        if (_workersToRun.TrueForAll(x => x.IsCompleted)) return;
        try
        {
            await Cts.CancelAsync();
        }
        finally
        {
            // The wait runs in finally so the host doesn't finish stopping while the server task
            // is still running, even if CancelAsync throws.
            await Task.WhenAll(_workersToRun);
        }
    }

    public void SendAppInfo()
    {
        var appInfo = new GTTelemetryAppInfos
        {
            User = _user.Id
        };
        _sender.EnqueueTelemetryData(appInfo);
    }

    public void SendChangedPrjSettingsAsync(GTTelemetryPrjSetting data)
    {
        data.User = _user?.Id ?? 0;
        data.SessionId = _sessionId;
        // With no user, the company defaults to "00:00:00:00:00:00" and the user id to 0.
        data.Company = _user?.Company ?? "00:00:00:00:00:00";
        _sender.EnqueueTelemetryData(data);
    }

    public void SendChangedSysEnvSettingsAsync(GTTelemetrySysSetting data)
    {
        data.User = _user?.Id ?? 0;
        data.SessionId = _sessionId;
        data.Company = _user?.Company ?? "00:00:00:00:00:00";
        _sender.EnqueueTelemetryData(data);
    }

    /// <summary>
    /// Each call queries the drives and WMI again, and queues one record per drive and per video
    /// controller found.
    /// </summary>
    public void SendDiskAndGraphicInfo()
    {
        var systemInformation = new GTTelemetrySystemInformation();
        foreach (var disk in systemInformation.Disks)
        {
            disk.User = _user.Id;
            _sender.EnqueueTelemetryData(disk);
        }

        foreach (var graphicCard in systemInformation.GraphicCards)
        {
            graphicCard.User = _user.Id;
            _sender.EnqueueTelemetryData(graphicCard);
        }
    }

    public void SendErrorLog(GTTelemetryError data)
    {
        data.User = _user?.Id ?? 0;
        data.SessionId = _sessionId;
        data.StoryLine = _storyline;
        data.Company = _user?.Company ?? "00:00:00:00:00:00";
        // Error logs bypass the queue and start posting right away, together with the database
        // file. The call returns before the upload finishes.
        _sender.SendErrorAsync(data);
    }

    public void SendInventar(GTTelemetryInventar data)
    {
        data.User = _user?.Id ?? 0;
        data.SessionId = _sessionId;
        data.Company = _user?.Company ?? "00:00:00:00:00:00";
        _sender.EnqueueTelemetryData(data);
    }

    public void SendNewStoryLine(string key, string value = "")
    {
        // The counter goes up before the app info and the story line are sent. Starting from 0,
        // the first call tags them, and later performance and error logs, with 1. Creating the app
        // info blocks for about a second.
        _storyline++;
        SendAppInfo();
        SendStoryLine(key, value);
    }

    public void SendPerformanceLog(GTTelemetryPerformance data)
    {
        data.User = _user?.Id ?? 0;
        data.SessionId = _sessionId;
        data.StoryLine = _storyline;
        _sender.EnqueueTelemetryData(data);
    }

    public void SendStoryLine(string key, string value = "")
    {
        SendStoryLine(new GTTelemetryStoryLine { Key = key, SessionId = _sessionId, StoryLine = _storyline, Value = value });
    }

    public void SendSysInfo()
    {
        _sender.EnqueueTelemetryData(new GTTelemetrySystemInfo());
    }

    public async Task SendUserAsync()
    {
        _user.Init();
        // The sender's result replaces _user, so later records carry the id it returns. On
        // failure, or with telemetry off, that is a fresh GTTelemetryUser.
        _user = await _sender.SendUserAsync(_user);
    }

    private async Task RunTasks(CancellationToken cancellationToken)
    {
        try
        {
            // The linked token cancels the server either when the host's start token is cancelled
            // or when the shared Cts is.
            var server = new GTCommServer(CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, Cts.Token).Token);
            var commServerTask = Task.Run(async () => { await server.DoWork(); }, cancellationToken);
            _workersToRun.Add(commServerTask);
            // No await here is ever pending, so StartAsync returns as soon as the server task has
            // been scheduled. The task is kept in _workersToRun for StopAsync.
            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }
    }

    private void SendStoryLine(GTTelemetryStoryLine data)
    {
        data.User = _user?.Id ?? 0;
        _sender.EnqueueTelemetryData(data);
    }
}
