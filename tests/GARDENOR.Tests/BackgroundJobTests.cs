using System.Diagnostics;
using GARDENOR.Shared.ProcessWatcher;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Xunit;

namespace GARDENOR.Tests;

public class BackgroundJobTests
{
    [Fact]
    public void ProcessWatcherFindsARunningCreoView()
    {
        var exe = Path.Combine(Directory.CreateTempSubdirectory("gardenor-pw").FullName, "pview");
        File.Copy("/bin/sleep", exe);
        File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var states = new List<GTAppStates>();
        var recipient = new object();
        GTMessenger.Register<GTAddAppStatus>(recipient, (_, m) => states.Add(m.NewState));
        using var p = Process.Start(exe, "30");
        try
        {
            Thread.Sleep(300);
            new GTCreoViewProcessWatcher().Watch();
            Assert.Contains(GTAppStates.CreoViewFound, states);
        }
        finally
        {
            p.Kill();
            GTMessenger.UnregisterAll(recipient);
            Directory.Delete(Path.GetDirectoryName(exe)!, true);
        }
    }
}
