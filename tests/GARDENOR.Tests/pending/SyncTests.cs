using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using GARDENOR._Telemetry;
using GARDENOR._Telemetry.Entities;
using GARDENOR.Comm;
using GARDENOR.Context;
using GARDENOR.Shared.Sync.Impl_V2;
using GARDENOR.Sync;
using GARDENORTelemetry.Entities;
using LibGit2Sharp;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.DB.Enums;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Sync.Result;
using Xunit;

namespace GARDENOR.Tests;

// Tests of J34, J41, J43 and the Git sync/push of J32 that wait for the sync, comm and telemetry folders to be in the
// build, and for the application context to be reachable without WPF (GTContextProvider registers MainWindow, and the
// loggers named with typeof(App) load App). Checked with the contexts replaced by throwaway shims: git, pipe and
// telemetry posting pass on Linux.
public class SyncTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("gardenor-sync").FullName;

    public void Dispose()
    {
        foreach (var f in Directory.GetFiles(_root, "*", SearchOption.AllDirectories)) File.SetAttributes(f, FileAttributes.Normal);
        Directory.Delete(_root, true);
    }

    private string Write(string path, string text)
    {
        var full = Path.Combine(_root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllText(full, text);
        return full;
    }

    private static void RunSyncher(string server, string local)
    {
        var syncher = new GTRootFolderSyncher<GTFileSystemHandler, GTFileSystemHandler>();
        var syncer = new GTFileSyncer();
        foreach (var phase in new Action<CountdownEvent>[]
                 {
                     e => syncher.DoCheckRequirements(server, local, syncer, e), syncher.DoPrepareWork, syncher.DoWork
                 })
        {
            var done = new CountdownEvent(1);
            phase(done);
            Assert.True(done.Wait(10000));
        }
    }

    [Fact]
    public void SyncherMirrorsTheServerFolderUnlessTheServerIsLocked()
    {
        GTContextProvider.AppContext.CmdArgs.SetCommandArg("gardenor:noChecksum", "1");
        var server = Path.Combine(_root, "server", "env");
        var local = Path.Combine(_root, "local", "env");
        Write("server/env/new.txt", "new");
        Write("server/env/changed.txt", "server version");
        Write("local/env/changed.txt", "old");
        Write("local/env/deleted.txt", "not on server");
        var results = new List<GTSyncResult>();
        var recipient = new object();
        GTMessenger.Register<GTAddSyncResultMessage>(recipient, (_, m) => { lock (results) results.Add(m.Result); });

        RunSyncher(server, local);

        Assert.Equal("new", File.ReadAllText(Path.Combine(local, "new.txt")));
        Assert.Equal("server version", File.ReadAllText(Path.Combine(local, "changed.txt")));
        Assert.False(File.Exists(Path.Combine(local, "deleted.txt")));
        Assert.Equal(2, results.OfType<GTSyncSuccess>().Count());

        Write("server/env/.lock", "");
        Write("server/env/later.txt", "later");
        RunSyncher(server, local);

        Assert.False(File.Exists(Path.Combine(local, "later.txt")));
        GTMessenger.UnregisterAll(recipient);
    }

    [Fact]
    public void GitSyncClonesThenFollowsTheRemoteAndAsksForRestartWhenTheProgramChanged()
    {
        var remote = Path.Combine(_root, "remote.git");
        Repository.Init(remote, true);
        var admin = Path.Combine(_root, "admin");
        Repository.Clone(remote, admin);
        var user = new GTGitUserDTO { UserName = "contributor_admin", Email = "admin@localhost" };
        Write("admin/env/software/GARDENOR.exe", "v1");
        Write("admin/env/configuration/database/sut.db", "db1");
        GTGitPushWorker.PushAllRepos(user, admin);
        var local = Path.Combine(_root, "client");

        _ = new GTGitSync(remote, local);

        Assert.Equal("db1", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
        var states = new List<GTAppStates>();
        var recipient = new object();
        GTMessenger.Register<GTAddAppStatus>(recipient, (_, m) => states.Add(m.NewState));
        Write("admin/env/configuration/database/sut.db", "db2");
        GTGitPushWorker.PushAllRepos(user, admin);

        _ = new GTGitSync(remote, local);

        Assert.Equal("db2", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
        Assert.DoesNotContain(GTAppStates.NeedsRestart, states);
        Write("admin/env/software/GARDENOR.exe", "v2");
        GTGitPushWorker.PushAllRepos(user, admin);

        _ = new GTGitSync(remote, local);

        Assert.Equal("v2", File.ReadAllText(Path.Combine(local, "env", "software", "GARDENOR.exe")));
        Assert.Contains(GTAppStates.NeedsRestart, states);
        GTMessenger.UnregisterAll(recipient);
    }

    [Fact]
    public void SecondInstanceReachesTheFirstOverThePipe()
    {
        using var cts = new CancellationTokenSource();
        _ = new GTCommServer(cts.Token);
        var client = new GTCommClient(GTCommClient.Starter);
        var started = new TaskCompletionSource<GTStartProjectMessage>();
        var recipient = new object();
        GTMessenger.Register<GTStartProjectMessage>(recipient, (_, m) => started.TrySetResult(m));

        Assert.True(SpinWait.SpinUntil(client.InvokeAreYouThere, 10000));
        client.InvokeStartProject("Creo/Demo", "-gardenor:p=Creo/Demo");

        Assert.True(started.Task.Wait(10000));
        Assert.Equal("Creo_Demo", started.Task.Result.ProjectName);
        Assert.Equal("-gardenor:p=Creo/Demo", started.Task.Result.CmdArgs);
        Assert.False(new GTCommClient(GTCommClient.Conf).InvokeAreYouThere());
        cts.Cancel();
        client.InvokeAreYouThere();
        GTMessenger.UnregisterAll(recipient);
    }

    [Fact]
    public void TelemetryIsOffUnlessTheDatabaseSwitchesItOn()
    {
        var starter = GTContextProvider.LazyLoadContext.StarterContext.Value;
        typeof(GARDENOR.ValidationContext.GTStarterContext).GetField("_gardenorStati", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(starter, new List<GTGardenorStatus>());

        var proxy = new GTTelemetryProxy();

        Assert.IsType<GTNoTelemetrySender>(typeof(GTTelemetryProxy).GetField("_sender", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(proxy));
        starter.ResetGardenorStati();
    }

    [Fact]
    public async Task TelemetryPostsToTheServerTheSettingNames()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Environment.SetEnvironmentVariable(GTAbstractTelemetryData.ServerVariable, $"http://localhost:{port}");
        try
        {
            using var cts = new CancellationTokenSource();
            var sender = new GTTelemetrySender(cts);

            var reply = Answer(listener, "{\"message\":\"{\\\"Id\\\":42,\\\"Company\\\":\\\"ACME\\\"}\"}");
            var user = await sender.SendUserAsync(new GTTelemetryUser());
            Assert.Equal(42, user.Id);
            Assert.Equal("/api/SendUser", (await reply).Path);

            reply = Answer(listener, "{}");
            sender.EnqueueTelemetryData(new GTTelemetryStoryLine { Key = "Sync_Started", SessionId = "s1" });
            var (path, body) = await reply;
            Assert.Equal("/api/SendStoryLine", path);
            Assert.Contains("\"Key\":\"Sync_Started\"", Encoding.UTF8.GetString(Convert.FromBase64String(body)));
            cts.Cancel();
        }
        finally
        {
            Environment.SetEnvironmentVariable(GTAbstractTelemetryData.ServerVariable, null);
        }
    }

    private static async Task<(string Path, string Body)> Answer(HttpListener listener, string answer)
    {
        var ctx = await listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
        var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
        var bytes = Encoding.UTF8.GetBytes(answer);
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
        return (ctx.Request.Url!.AbsolutePath, body);
    }
}
