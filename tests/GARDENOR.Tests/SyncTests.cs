using GARDENOR.Shared.Sync.Impl_V2;
using LibGit2Sharp;
using Shared.AppStatus;
using Shared.Messages;
using Shared.DB.DTO;
using Shared.Messages.Impl;
using Xunit;

namespace GARDENOR.Tests;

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
}
