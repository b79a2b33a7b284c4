using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using GARDENOR.Context;
using GARDENOR.Shared.AppStatus.Voter;
using GARDENOR.Shared.Sync.Impl_V2;
using GARDENOR.Sync;
using LibGit2Sharp;
using Shared.AppStatus;
using Shared.Config;
using Shared.Messages;
using Shared.DB.DTO;
using Shared.Messages.Impl;
using Shared.Util;
using Xunit;

namespace GARDENOR.Tests;

// The Configurator's push starts at GTAppUtil's root, a process-wide value: these tests run alone.
[CollectionDefinition(nameof(SyncTests), DisableParallelization = true)]
public class SyncTestsCollection
{
}

[Collection(nameof(SyncTests))]
public class SyncTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("gardenor-sync").FullName;

    public void Dispose()
    {
        // Git writes its object files read-only; clearing that flag lets the recursive delete go
        // through.
        foreach (var f in Directory.GetFiles(_root, "*", SearchOption.AllDirectories)) File.SetAttributes(f, FileAttributes.Normal);
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Creates the parent folders and returns the full path.
    /// </summary>
    private string Write(string path, string text)
    {
        var full = Path.Combine(_root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllText(full, text);
        return full;
    }

    // The Configurator runs from <clone>/<env>/software/GARDENOR.exe, so GTAppUtil's root is <clone>/<env>; its push
    // entry starts there (the root is set as the program sets it at its start, which searches from its own exe).
    private static void PushFromConfigurator(string envRoot, GTGitUserDTO login)
    {
        // A private static field set by name. It is cleared in finally even if the push throws, so
        // no later call starts from this clone.
        var rootDir = typeof(GTAppUtil).GetField("_rootDir", BindingFlags.NonPublic | BindingFlags.Static)!;
        rootDir.SetValue(null, envRoot);
        try
        {
            GTGitPushWorker.PushAllRepos(login);
        }
        finally
        {
            rootDir.SetValue(null, null);
        }
    }

    // The Configurator publishes from its clone, the client's Git sync follows it.
    [Fact]
    public void GitSyncClonesThenFollowsTheRemoteAndAsksForRestartWhenTheProgramChanged()
    {
        var remote = Path.Combine(_root, "remote.git");
        Repository.Init(remote, true);
        var admin = Path.Combine(_root, "admin");
        var user = new GTGitUserDTO { UserName = "contributor_admin", Email = "admin@localhost" };
        // This first sync makes the admin clone that the files below are written into.
        _ = new GTGitSync(remote, admin, user);
        Write("admin/env/software/GARDENOR.exe", "v1");
        Write("admin/env/configuration/database/sut.db", "db1");
        PushFromConfigurator(Path.Combine(admin, "env"), user);
        var local = Path.Combine(_root, "client");

        // The client folder is new, so this sync clones it.
        _ = new GTGitSync(remote, local, null);

        Assert.Equal("db1", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
        var states = new List<GTAppStates>();
        var recipient = new object();
        // Registered after the first sync, so only states raised by the later syncs are recorded.
        GTMessenger.Register<GTAddAppStatus>(recipient, (_, m) => states.Add(m.NewState));
        Write("admin/env/configuration/database/sut.db", "db2");
        PushFromConfigurator(Path.Combine(admin, "env"), user);

        _ = new GTGitSync(remote, local, null);

        Assert.Equal("db2", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
        // A changed database alone asks for no restart.
        Assert.DoesNotContain(GTAppStates.NeedsRestart, states);
        Write("admin/env/software/GARDENOR.exe", "v2");
        PushFromConfigurator(Path.Combine(admin, "env"), user);

        _ = new GTGitSync(remote, local, null);

        Assert.Equal("v2", File.ReadAllText(Path.Combine(local, "env", "software", "GARDENOR.exe")));
        Assert.Contains(GTAppStates.NeedsRestart, states);
        GTMessenger.UnregisterAll(recipient);
    }

    // Against a Git server that asks for a login: the client syncs with the reader login of the database, the
    // Configurator publishes with the contributor login; without a login the server refuses.
    [Fact]
    public void GitSyncAndPublishLogInToTheGitServer()
    {
        // The server serves everything under srv, so the repository's URL ends in env.git.
        Repository.Init(Path.Combine(_root, "srv", "env.git"), true);
        var contributor = new GTGitUserDTO { UserName = "contributor_admin", Password = "c-secret", Email = "admin@localhost" };
        var reader = new GTGitUserDTO { UserName = "reader_client", Password = "r-secret" };
        using var server = new GitHttpServer(Path.Combine(_root, "srv"), contributor, reader);
        var url = server.Url + "env.git";
        var admin = Path.Combine(_root, "admin");
        _ = new GTGitSync(url, admin, contributor);
        Write("admin/env/configuration/database/sut.db", "db1");
        PushFromConfigurator(Path.Combine(admin, "env"), contributor);
        var local = Path.Combine(_root, "client");

        // Without a login the server answers 401, which LibGit2Sharp raises as an exception.
        Assert.ThrowsAny<LibGit2SharpException>(() => new GTGitSync(url, Path.Combine(_root, "anonymous"), null));
        _ = new GTGitSync(url, local, reader);

        Assert.Equal("db1", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
        Write("admin/env/configuration/database/sut.db", "db2");
        PushFromConfigurator(Path.Combine(admin, "env"), contributor);

        _ = new GTGitSync(url, local, reader);

        Assert.Equal("db2", File.ReadAllText(Path.Combine(local, "env", "configuration", "database", "sut.db")));
    }

    // Pre-start sync (ProjectSyncerOnly): of the synchers GTFileSyncer finds by IGTFileSyncher it keeps those marked
    // IGTProjectSyncher, the configuration synchers of the applications (the FreeStyle "Apps" one too).
    [Fact]
    public void PreStartSyncKeepsTheConfigurationSynchersOfTheCadApplications()
    {
        // GetTypes throws when some types fail to load. e.Types then holds null in their places,
        // and OfType drops those.
        Type[] types;
        try
        {
            types = typeof(IGTFileSyncher).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            types = e.Types.OfType<Type>().ToArray(); // the WPF types do not load here
        }

        var kept = types.Where(t => typeof(IGTFileSyncher).IsAssignableFrom(t) && !t.IsAbstract && t.GetInterfaces().Contains(typeof(IGTProjectSyncher)));

        // Generic type names carry their arity after a backtick. The names are sorted before
        // comparing.
        Assert.Equal(["GTCedConfigurationSyncher`2", "GTFreestyleConfigurationSyncher`2", "GTInventorConfigurationSyncher`2", "GTSolidWorksConfigurationSyncher`2"], kept.Select(t => t.Name).Order());
    }

    // A newer GARDENOR.exe that the running program holds is written beside it as GARDENOR_Update.exe, which the
    // checksum step compares and the restart swaps in.
    [Fact]
    public void ANewerExeHeldByTheRunningProgramIsWrittenAsTheUpdate()
    {
        var server = Write("server/env/software/GARDENOR.exe", "v2");
        var local = Write("local/env/software/GARDENOR.exe", "v1");

        // FileShare.Read lets the file be read but not written or replaced, as with a running exe.
        using (new FileStream(local, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            GTSyncFileUtil.Copy(server, local, "Application Syncher");
        }

        Assert.Equal("v1", File.ReadAllText(local));
        Assert.Equal("v2", File.ReadAllText(Path.Combine(_root, "local", "env", "software", "GARDENOR_Update.exe")));
    }

    // Pausing (UnderConstruction) in sync mode swaps the sync flags for SyncPaused, is refused while a sync runs,
    // and resuming brings SyncEnabled back.
    [Fact]
    public void PausingSwapsTheSyncFlagsForSyncPausedAndResumingEnablesTheSyncAgain()
    {
        var voter = new GTSyncVoter();
        List<GTAppStates> added = [], removed = [];

        // Refused while SyncRunning is among the states.
        Assert.False(voter.VoteAdd(GTAppStates.UnderConstruction, [GTAppStates.SyncMode, GTAppStates.SyncEnabled, GTAppStates.SyncRunning], added, removed));
        Assert.True(voter.VoteAdd(GTAppStates.UnderConstruction, [GTAppStates.SyncMode, GTAppStates.SyncEnabled], added, removed));
        Assert.Equal([GTAppStates.SyncPaused], added);
        Assert.Contains(GTAppStates.SyncEnabled, removed);
        added.Clear();
        removed.Clear();

        Assert.True(voter.VoteRemove(GTAppStates.UnderConstruction, [GTAppStates.SyncMode, GTAppStates.UnderConstruction, GTAppStates.SyncPaused], added, removed));
        Assert.Equal([GTAppStates.SyncEnabled], added);
        Assert.Equal([GTAppStates.SyncPaused], removed);
    }

    // At the start the images that a sync brought as *.new / *.~tmp replace the environment's and the user's images.
    [Fact]
    public void NewEnvironmentAndUserImagesReplaceTheOldOnesAtTheStart()
    {
        var envImage = Write("env/_Images/env.png", "old");
        Write("env/_Images/env.png.new", "new");
        var user = GTAppUtil.GetUserName();
        var userImage = Write($"env/userdata/{user}/{user}.jpg.~tmp", "me");
        var rootDir = typeof(GTAppUtil).GetField("_rootDir", BindingFlags.NonPublic | BindingFlags.Static)!;
        var appSystem = typeof(GTAppUtil).GetField("_appSystem", BindingFlags.NonPublic | BindingFlags.Static)!;
        // The old values are restored in finally, so later tests see the program's own root and
        // system.
        var (oldRoot, oldSystem) = (rootDir.GetValue(null), appSystem.GetValue(null));
        rootDir.SetValue(null, Path.Combine(_root, "env"));
        appSystem.SetValue(null, "env");
        try
        {
            GTAppUtil.CheckNewUserOrEnvImages("");
        }
        finally
        {
            rootDir.SetValue(null, oldRoot);
            appSystem.SetValue(null, oldSystem);
        }

        Assert.Equal(("new", false), (File.ReadAllText(envImage), File.Exists(envImage + ".new")));
        // userImage[..^5] drops ".~tmp" (5 characters): the image is now <user>.jpg and the temp
        // file is gone.
        Assert.Equal(("me", false), (File.ReadAllText(userImage[..^5]), File.Exists(userImage)));
    }

    // The settings menu's theme and language go to the role's own gardenor.config and are announced to the menus.
    [Fact]
    public void ThemeAndLanguageAreKeptPerRoleAndAnnouncedToTheMenus()
    {
        var fields = new[] { "_rootDir", "_appSystem", "_appData" }.Select(n => typeof(GTAppUtil).GetField(n, BindingFlags.NonPublic | BindingFlags.Static)!).ToArray();
        var old = fields.Select(f => f.GetValue(null)).ToArray();
        // _appData points into the temp folder, so the config files land there.
        foreach (var (f, v) in fields.Zip(new object[] { Path.Combine(_root, "env"), "env", _root })) f.SetValue(null, v);
        var changes = new List<(string, string)>();
        var recipient = new object();
        GTMessenger.Register<GTConfigChangeMessage>(recipient, (_, m) => changes.Add((m.Key, m.NewValue)));
        try
        {
            var starter = new GTAppContext();
            var admin = new GTAppContext();
            // This CmdArgs entry gives the admin context its own role; its config path is checked
            // below.
            admin.CmdArgs["gardenor:admin"] = "gardenor:admin";

            new GTConfig(starter).Set("theme", "DarkTheme");
            new GTConfig(admin).Set("lang", "en");

            // Each Set is announced once, in call order.
            Assert.Equal([("theme", "DarkTheme"), ("lang", "en")], changes);
            // The admin's theme stays LightTheme: one role's setting does not reach the other.
            Assert.Equal(("DarkTheme", "LightTheme"), (new GTConfig(starter).Get("theme"), new GTConfig(admin).Get("theme")));
            Assert.Equal("en", new GTConfig(admin).Get("lang"));
            Assert.True(File.Exists(Path.Combine(_root, GTAppUtil.Galrora, GTAppUtil.GT, GTAppUtil.Gardenor, "env", "Configurator", "gardenor.config")));
        }
        finally
        {
            GTMessenger.UnregisterAll(recipient);
            for (var i = 0; i < fields.Length; i++) fields[i].SetValue(null, old[i]);
        }
    }

    /// <summary>
    /// A Git server on localhost that asks for a Basic login and serves the bare repositories under its folder
    /// through git http-backend (CGI).
    /// </summary>
    private sealed class GitHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly Dictionary<string, string> _logins;
        private readonly string _folder;

        public GitHttpServer(string folder, params GTGitUserDTO[] logins)
        {
            _folder = folder;
            _logins = logins.ToDictionary(l => l.UserName, l => l.Password);
            // Port 0 lets the OS pick a free port; stopping the probe frees it for the
            // HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The accept loop ends when Dispose closes the listener and GetContextAsync throws.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    var context = await _listener.GetContextAsync();
                    // Each request runs on its own task, so no request waits behind another.
                    _ = Task.Run(() => Answer(context));
                }
            });
        }

        public string Url { get; }

        public void Dispose() => _listener.Close();

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            // A missing header decodes to an empty login and gets 401. Split(':', 2) keeps any ':'
            // inside the password.
            var login = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers["Authorization"]?.Replace("Basic ", "") ?? "")).Split(':', 2);
            if (login.Length < 2 || !_logins.TryGetValue(login[0], out var password) || password != login[1])
            {
                response.StatusCode = 401;
                // This challenge makes the Git client retry with its credentials.
                response.AddHeader("WWW-Authenticate", "Basic realm=\"git\"");
                response.Close();
                return;
            }

            // git http-backend runs as a CGI program: the request goes in through the environment
            // and stdin, and the answer comes back on stdout.
            var start = new ProcessStartInfo("git", "http-backend") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["GIT_PROJECT_ROOT"] = _folder;
            // Exports each repository without needing a git-daemon-export-ok file.
            start.Environment["GIT_HTTP_EXPORT_ALL"] = "1";
            // http-backend accepts a push only when REMOTE_USER is set.
            start.Environment["REMOTE_USER"] = login[0];
            start.Environment["REQUEST_METHOD"] = request.HttpMethod;
            start.Environment["PATH_INFO"] = request.Url!.AbsolutePath;
            start.Environment["QUERY_STRING"] = request.Url.Query.TrimStart('?');
            start.Environment["CONTENT_TYPE"] = request.ContentType ?? "";
            using var git = Process.Start(start)!;
            var output = new MemoryStream();
            // Stdout is read while stdin is written, so a full pipe on one side cannot stall both.
            var reading = git.StandardOutput.BaseStream.CopyToAsync(output);
            request.InputStream.CopyTo(git.StandardInput.BaseStream);
            // Closing stdin marks the end of the request body for the backend.
            git.StandardInput.Close();
            reading.Wait();
            git.WaitForExit();
            var bytes = output.ToArray();
            // CGI output is headers, a blank line, then the body.
            var end = bytes.AsSpan().IndexOf("\r\n\r\n"u8);
            foreach (var header in Encoding.ASCII.GetString(bytes, 0, end).Split("\r\n").Select(h => h.Split(": ", 2)))
            {
                // "Status: 401 Unauthorized" gives 401 from its first three characters.
                if (header[0] == "Status") response.StatusCode = int.Parse(header[1][..3]);
                else if (header[0] == "Content-Type") response.ContentType = header[1];
                else response.AddHeader(header[0], header[1]);
            }

            // The body length is the total minus the headers and the 4 separator bytes: 100 bytes
            // with the separator at 40 leave 56.
            response.ContentLength64 = bytes.Length - end - 4;
            response.OutputStream.Write(bytes, end + 4, bytes.Length - end - 4);
            response.Close();
        }
    }
}
