/*
 * Keeps one GTSolidWorksLicServer per server name, keyed by the lowercased name. Add queues
 * messages and signals a background worker thread started by the constructor. The worker drains
 * the queue and schedules insertion of any unseen server on the UI thread. A GTLoadProjectsMessage
 * clears the view model, the queue and the dictionary. Dispose stops the worker.
 */
#nullable enable
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.DApp.SolidWorks.License.Data;
using GARDENOR.DApp.SolidWorks.License.events;
using GARDENOR.DApp.SolidWorks.UI.ViewModel;
using NLog;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;
using Shared.Messages.Impl;

namespace GARDENOR.DApp.SolidWorks.License.Server;

#nullable enable
public class GTSwLicServerHolder : ConcurrentDictionary<string, GTSolidWorksLicServer>, IDisposable
{
#nullable enable
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private readonly Thread _thread;
    private BlockingCollection<GTAddSwLicContextMessage> _queue = new();
    /// <summary>
    /// Auto-reset, so a Set that arrives while the worker is draining stays pending, and the next
    /// WaitOne returns at once.
    /// </summary>
    private AutoResetEvent _waitHandle;


    public GTSwLicServerHolder()
    {
        GTMessenger.Register<GTLoadProjectsMessage>(this, ClearServer);

        _waitHandle = new AutoResetEvent(false);

        _thread = new Thread(Do);
        _thread.Start();
    }

    /// <summary>
    /// Read only at the top of each worker loop pass.
    /// </summary>
    private bool Cancellation { get; set; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this); // http://stackoverflow.com/a/538238
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        Cancellation = true;
        // Waits at most 100 ms. The loop only checks Cancellation after WaitOne returns, so the
        // handle is signalled first to wake it.
        _waitHandle?.Set();
        _thread.Join(100);

        _queue?.Dispose();
        _waitHandle?.Dispose();
    }


    public void Add(GTAddSwLicContextMessage msg)
    {
        // Enqueue before signalling so the woken worker finds the message.
        _queue.Add(msg);
        _waitHandle.Set();
    }


    private void ClearServer(object recipient, GTLoadProjectsMessage obj)
    {
        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            var host = Ioc.Default.GetService<GTSwLicServerViewModel>();
            host?.Clear();
        });

        // Swapping in a fresh queue drops any messages not yet taken.
        _queue = new BlockingCollection<GTAddSwLicContextMessage>();
        Clear();
    }

    private void Do()
    {
        while (!Cancellation)
        {
            _waitHandle.WaitOne();
            try
            {
                while (_queue.Count > 0)
                {
                    var msg = _queue.Take();

                    // The outer check avoids dispatching for known servers. The inner check
                    // repeats it on the UI thread, because several messages for one server can be
                    // queued before the first insert runs. Keys are lowercased, so "Srv" and "srv"
                    // share an entry, while the server object keeps the original casing.
                    if (!ContainsKey(msg.Server.ToLower()))
                        GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            if (!ContainsKey(msg.Server.ToLower()))
                                TryAdd(msg.Server.ToLower(), new GTSolidWorksLicServer(msg.Server));
                        });
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the loop continues, waiting for the next signal.
                Logger.Error(e);
            }
        }
    }
}
