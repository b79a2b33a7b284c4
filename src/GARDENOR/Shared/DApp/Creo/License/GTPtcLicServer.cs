/*
 * Models one license server as a bindable item whose Up, Down and Reachable flags a view can show.
 * The constructor picks the analyzer factory for its GTPtcLicenseContext from a Creo system
 * setting, then registers the server with a view model taken from the Ioc container.
 * RequestLicense hands the actual requests to that context, passing this server along. Pinging
 * runs on a worker thread bounded by a two-second wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using HtmlAgilityPack;
using PostSharp.Patterns.Model;
using Shared.Enums.SUT;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.Creo.License
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTPtcLicServer : GTBindableBaseNoValidation {
        private bool _up;

        public GTPtcLicServer(string name) {
            Name = name;
            NotRequested = true;
            // usedBy is true only when the Creo system setting reads Yes, which selects the
            // analyzer factory that takes users into account.
            var usedBy = ValidationContext.SystemEnvHandler.GetSysEnv<Database.Model.Templates.System.IGTCreoSystemEnvs>().GetUsedBy == GTYesNo.Yes;
            Requester = new GTPtcLicenseContext(usedBy ? new GTLicUserAnalyzerFactory() : new GTLicAnalyzerFactoryWithoutUser());
            // Requester is assigned before this call, so the view model receives a fully set up
            // server; if no view model is registered, nothing is added.
            GTPtcLicServerAdded();
        }

        public bool Down { get; set; }
        public string Name { get; set; }
        public bool NotRequested { get; set; }
        public bool Offline { get; set; }
        public string Ping { get; set; }
        public bool Reachable { get; set; }
        public GTPtcLicenseContext Requester { get; set; }
        public string ResponseTime { get; set; }
        public bool Up {
            get { return _up; }
            set {
                SetProperty(ref _up, value);
                // Down always holds the inverse of Up.
                Down = !value;
                OnPropertyChanged("Up");
            }
        }
        public void RequestLicense(IEnumerable<string> baseLics, IEnumerable<string> features, string pfPlStatusExe, string licRes, int timeout) {
            Requester.DoRequests(baseLics, features, pfPlStatusExe, this, licRes, timeout);
        }

        /// <summary>
        /// Pings the host.
        /// </summary>
        private long PingHost() {
            var ret = -1L;
            // Waiter waits until worker thread operation is complete
            var t = new Thread(() => {
                var pingSender = new System.Net.NetworkInformation.Ping();
                try {
                    // The host is the text after the first '@', so "7788@lic01" pings "lic01"; a
                    // name without '@' throws, the catch swallows it, and -1 is returned.
                    var reply = pingSender.Send(Name.Split('@')[1], 2000);
                    if (reply == null) return;
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) {
                        ret = reply.RoundtripTime;
                    }
                }
                catch {
                    // ignored
                }
            });
            t.Start();
            // Reachable only says whether the worker finished within two seconds, not whether the
            // ping succeeded; on timeout ret may still be -1.
            Reachable = t.Join(2000);
            return ret;
        }

        private void GTPtcLicServerAdded() {
            var vm = Ioc.Default.GetService<GARDENOR.Shared.DApp.Creo.UI.GTPtcLicServerViewModel>();
            vm?.AddServer(this);
        }
    }
}
