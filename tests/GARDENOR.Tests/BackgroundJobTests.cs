/*
 * Checks four background parts of GARDENOR: GTCreoViewProcessWatcher reporting a found process
 * through a GTAddAppStatus message, the Quartz job built by GTProcessWatcherJobBuilder, masked
 * serialization of GTTelemetryDiskInfo, and GTStreamSender framing GTRemoteMessage objects. The
 * pipe tests put one GTStreamSender on each end, so every Send on one side is met by a Receive on
 * the other, in the same order. The last test writes a frame to a MemoryStream and reads it back
 * through PiecewiseStream, which hands out at most 7 bytes per read.
 */
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO.Pipes;
using GARDENOR.Comm;
using GARDENOR._Telemetry.Entities;
using GARDENOR.Shared.ProcessWatcher;
using Newtonsoft.Json.Linq;
using Quartz.Impl;
using Shared.AppStatus;
using Shared.Messages;
using Shared.Messages.Impl;
using Xunit;

namespace GARDENOR.Tests;

public class BackgroundJobTests
{
    /// <summary>
    /// The watcher is given a copy of /bin/sleep named pview, so a process of that name runs
    /// without the real viewer being installed; this and the Unix file mode tie the test to a Unix
    /// host.
    /// </summary>
    [Fact]
    public void ProcessWatcherFindsARunningCreoView()
    {
        var exe = Path.Combine(Directory.CreateTempSubdirectory("gardenor-pw").FullName, "pview");
        File.Copy("/bin/sleep", exe);
        File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var states = new List<GTAppStates>();
        var recipient = new object();
        // Collects every state sent while the test runs; the recipient object is the key that
        // UnregisterAll uses later to drop this handler.
        GTMessenger.Register<GTAddAppStatus>(recipient, (_, m) => states.Add(m.NewState));
        // The argument 30 keeps the process alive far longer than the test needs; the finally
        // block kills it.
        using var p = Process.Start(exe, "30");
        try
        {
            // Gives the new process time to show up in the process list before Watch looks for it.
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

    // The watcher job is scheduled under the builder's JobKey, so callers can check, pause or delete it by that key.
    [Fact]
    public async Task ProcessWatcherJobIsFoundByItsJobKey()
    {
        var builder = new GTProcessWatcherJobBuilder();
        // The scheduler gets a name of its own and is never started, because ScheduleJob stores
        // the job and trigger, which is all CheckExists needs.
        var scheduler = await new StdSchedulerFactory(new NameValueCollection { ["quartz.scheduler.instanceName"] = "gardenor-pw" }).GetScheduler();
        try
        {
            await scheduler.ScheduleJob(builder.Job, builder.Trigger);
            Assert.True(await scheduler.CheckExists(builder.JobKey));
        }
        finally
        {
            await scheduler.Shutdown();
        }
    }

    // A disk's name and label go out masked, whatever options the telemetry data is serialized with.
    [Fact]
    public void DiskNameAndLabelAreMaskedWhenSerialized()
    {
        var disk = new GTTelemetryDiskInfo(@"\\srv01\share\", "Network", "owner@example.com", "NTFS", "100 GB", "50 GB");

        // Uses the default serializer options, so the masking has to come from the disk type
        // itself.
        var json = System.Text.Json.JsonSerializer.Serialize(disk);

        Assert.DoesNotContain("srv01", json);
        Assert.DoesNotContain("owner@example.com", json);
    }

    // A start-project call crosses the instance pipe as one length-prefixed JSON frame (over 255 bytes, with
    // non-ASCII text), and the handled message comes back as the reply that the caller reads.
    [Fact]
    public async Task PipeFramesCarryAStartProjectCallAndItsReply()
    {
        var pipe = GTCommUtil.GenerateNamedPipe(GTCommClient.Starter);
        // The last argument is 7 + 300 = 307 characters, which puts the frame over 255 bytes; the
        // umlaut checks that multi-byte text survives the framing.
        var call = new List<string> { GTCommUtil.GenerateToken(), "Prüfstand", "-trail " + new string('x', 300) };
        List<string> received = null;
        var server = Task.Run(() =>
        {
            using var stream = new NamedPipeServerStream(pipe, PipeDirection.InOut, 3, PipeTransmissionMode.Byte, PipeOptions.CurrentUserOnly);
            stream.WaitForConnection();
            var channel = new GTStreamSender(stream);
            var msg = channel.Receive();
            received = JArray.FromObject(msg.Payload).ToObject<List<string>>();
            // Result is true only for a StartProject message, so the client's assert also proves
            // that the message type survived the round trip.
            msg.Result = msg.MessageType == GTRemoteMessageType.StartProject;
            channel.Send(msg);
        });

        using var client = new NamedPipeClientStream(".", pipe, PipeDirection.InOut);
        client.Connect(5000);
        var sender = new GTStreamSender(client);
        sender.Send(new GTRemoteMessage(GTRemoteMessageType.StartProject, call));

        Assert.True(sender.Receive().Result);
        // Bounds the wait and rethrows any failure from the server task; received is read only
        // after that.
        await server.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(call, received);
    }

    // A frame that arrives in pieces (the pipe hands over a few bytes per read) is read whole before it is decoded.
    [Fact]
    public void PipeFrameArrivingInPiecesIsReadWhole()
    {
        var call = new List<string> { "Prüfstand", new string('x', 300) };
        var frame = new MemoryStream();
        new GTStreamSender(frame).Send(new GTRemoteMessage(GTRemoteMessageType.StartProject, call));
        frame.Position = 0;

        var msg = new GTStreamSender(new PiecewiseStream(frame)).Receive();

        Assert.Equal(call, JArray.FromObject(msg.Payload).ToObject<List<string>>());
    }

    /// <summary>
    /// Caps each Read at 7 bytes, so a reader that expects one Read to fill its buffer would get a
    /// short length or a short body.
    /// </summary>
    private sealed class PiecewiseStream(Stream inner) : Stream
    {
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => inner.Length;
        public override long Position { get => inner.Position; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, Math.Min(count, 7));
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
