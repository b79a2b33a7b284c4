/*
 * Runs a named-pipe server on a background thread that answers messages like those GTCommClient
 * sends. It listens on the "conf" pipe when the command arguments contain "gardenor:admin",
 * otherwise on the "starter" pipe. Each loop pass accepts one connection, reads one message, hands
 * it to GTMainServiceContract.DoWork and sends that same message object back as the reply. DoWork
 * only waits on the cancellation token, which gives the hosting service a task to await. A
 * GTPreShutdownMessage interrupts the server thread.
 */
using System.IO.Pipes;
using GARDENOR.Context;
using NLog;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Comm;

public sealed class GTCommServer
{
    private readonly Thread _server;
    private readonly CancellationToken _token;

    private static GTAppContext AppContext => GTContextProvider.AppContext;

    public GTCommServer(CancellationToken token)
    {
        // The thread is a background thread, so it does not keep the process alive on exit.
        _server = new Thread(StartServer) { IsBackground = true };
        _server.Start();
        _token = token;

        GTMessenger.Register<GTPreShutdownMessage>(this, Shutdown);
    }

    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public async Task DoWork()
    {
        while (!_token.IsCancellationRequested)
        {
            try
            {
                // Passing the token makes Delay throw TaskCanceledException on cancellation, which
                // ends the loop below.
                await Task.Delay(1000, _token);
            }
            catch (TaskCanceledException)
            {
                Logger.Debug("CommServer cancelled in Delay()");
                break;
            }
        }
        Logger.Debug("CommServer completed; clean up");
    }

    private void CloseService()
    {
        try
        {
            // Exceptions from Interrupt are swallowed so that shutdown carries on.
            _server.Interrupt();
        }
        catch
        {
            // nop
        }
    }

    private void Shutdown(object recipient, GTPreShutdownMessage obj)
    {
        CloseService();
    }

    private void StartServer()
    {
        var aType = AppContext.CmdArgs.ContainsKey("gardenor:admin") ? GTCommClient.Conf : GTCommClient.Starter;
        var pipe = GTCommUtil.GenerateNamedPipe(aType);
        while (!_token.IsCancellationRequested)
        {
            using NamedPipeServerStream pipeworker = new(pipe, PipeDirection.InOut, 3, PipeTransmissionMode.Byte, PipeOptions.CurrentUserOnly);
            // This blocks until a client connects, so the token is only checked between
            // connections.
            pipeworker.WaitForConnection();
            try
            {
                var reader = new GTStreamSender(pipeworker);
                var msg = reader.Receive();
                GTMainServiceContract.DoWork(msg);
                // The reply is the received message after DoWork has handled it. The client reads
                // its Result flag.
                reader.Send(msg);
            }
            catch (Exception e)
            {
                // Errors are only logged, and the loop goes on to wait for the next connection.
                Logger.Debug("ERROR: {0}", e.Message);
            }
        }
    }
}
