/*
 * Hosted service that starts the comm server with the host and stops it on shutdown. StartAsync
 * creates a GTCommServer bound to the token of the shared CancellationTokenSource and runs the
 * server's DoWork on the thread pool. StopAsync cancels that source and then waits for the task to
 * finish.
 */
using Microsoft.Extensions.Hosting;
using NLog;

namespace GARDENOR.Comm;

public sealed class GTCommServerServiceHost : IHostedService
{
    private readonly CancellationTokenSource _cts;
    private readonly List<Task> _workersToRun = [];
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    public GTCommServerServiceHost(CancellationTokenSource cts)
    {
        _cts = cts;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        await RunTasks(cancellationToken);
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        // If the list is empty or every worker has already finished, there is nothing to cancel or
        // await.
        if (_workersToRun.TrueForAll(x => x.IsCompleted)) return;
        try
        {
            //cancel all workers
            Logger.Debug("Cancel all Workers");
            // The source is cancelled; the server was given its token, so its loops see this.
            await _cts.CancelAsync();
        }
        finally
        {
            Logger.Debug("WhenAll()");
            // This sits in finally, so it still waits for the workers if CancelAsync throws.
            // DoWork breaks out on cancellation, so this completes normally.
            await Task.WhenAll(_workersToRun);
        }
    }

    private async Task RunTasks(CancellationToken cancellationToken)
    {
        try
        {
            // The GTCommServer constructor already starts the pipe thread.
            var worker1 = new GTCommServer(_cts.Token);

            // This token only stops the task from starting if it is already cancelled. It does not
            // stop DoWork once running.
            var task1 = Task.Run(async () =>
                                    {
                                        await worker1.DoWork();
                                    }, cancellationToken);

            _workersToRun.Add(task1);

            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            Logger.Debug(ex);
        }
    }
}
