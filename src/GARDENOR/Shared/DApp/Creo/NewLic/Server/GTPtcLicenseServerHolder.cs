/*
 * Keeps a map from lowercased licence-server name to a GTPtcLicServer, filled by a background
 * thread started in the constructor. Add queues a message and signals the wait handle. The thread
 * then drains the queue and, for each name not yet present, schedules the insert on the UI
 * dispatcher. A project-load message clears the server view model, swaps in a new queue and
 * empties the map. Dispose sets the cancellation flag, wakes the thread and waits at most 100 ms
 * for it before disposing the queue and the handle.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.Messages.Impl;
using System;
using System.Collections.Concurrent;
using System.Threading;
using GARDENOR.Shared.DApp.Creo.License;
using NLog;
using Shared.Threading;
using GARDENOR.Shared.DApp.Creo.UI;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.DApp.Creo.NewLic.Server
{
    public class GTPtcLicenseServerHolder : ConcurrentDictionary<string, GTPtcLicServer>, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GTPtcLicenseServerHolder).ToString());
        private readonly Thread _thread;
        
        private bool Cancellation { get; set; }
        private BlockingCollection<GTAddPtcLicenseContextMessage> _queue = new BlockingCollection<GTAddPtcLicenseContextMessage>();
        /// <summary>
        /// Auto-reset, so one Set releases one WaitOne; several Adds before the thread wakes
        /// collapse into one signal.
        /// </summary>
        private AutoResetEvent? _waitHandle;

        public GTPtcLicenseServerHolder()
        {
            GTMessenger.Register<global::Shared.Messages.GTLoadProjectsMessage>(this,ClearServer );
            _waitHandle = new AutoResetEvent(false);
            _thread = new Thread(Do);
            _thread.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            Cancellation = true;
            // Wakes the thread blocked in WaitOne so its loop can read Cancellation and end.
            _waitHandle?.Set();
            _thread.Join(100);
            _queue?.Dispose();
            _waitHandle?.Dispose();

        }


        public void Add(GTAddPtcLicenseContextMessage msg) 
        {
            _queue.Add(msg);
            _waitHandle!.Set();
        }

        private void ClearServer(object recipient, global::Shared.Messages.GTLoadProjectsMessage obj)
        {
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>Ioc.Default.GetService<GTPtcLicServerViewModel>()?.Clear());
            _queue = new();
            Clear();
        }

        private void Do()
        {
            while (!Cancellation)
            {
                _waitHandle!.WaitOne();
                try
                {
                    // Draining until empty handles the case where several Adds were coalesced into
                    // a single signal.
                    while (_queue.Count > 0)
                    {
                        var msg = _queue.Take();

                        if (!ContainsKey(msg.Server.ToLower()))
                        {
                            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                // Checked again on the UI thread because several callbacks for the
                                // same name can be queued before the first one runs; TryAdd also
                                // leaves an existing key untouched.
                                if (!ContainsKey(msg.Server.ToLower()))
                                    TryAdd(msg.Server.ToLower(), new GTPtcLicServer(msg.Server));
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
            }
        }
    }
}
