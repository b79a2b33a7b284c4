/*
 * Holds the bindable status of one license server, identified by the host name or address it was
 * built with. Setting Up raises a change notification and sets Down to the opposite value.
 * PingHost pings that host on a separate thread, waits up to two seconds, records whether it
 * answered in Reachable, and returns the round-trip time.
 */
using Shared.ViewModel;
namespace GARDENOR.Core.DApp.CoCreate.License
{
    using PostSharp.Patterns.Model;
    using System.Net.NetworkInformation;
    using System.Threading;
    using Shared.ViewModel;

    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTCedLicServer : GTBindableBaseNoValidation
    {
        public GTCedLicServer(string name)
        {
            Name = name;
        }

        private bool _up;
        public bool Down 
        {
            get;
            set;
        }
        public string Name { get; set; }

        public bool NotRequested { get; set; }

        public string Ping { get; set; }

        public bool Reachable { get; set; }

        public bool Up
        {
            get
            {
                return _up;
            }

            set
            {
                SetProperty(ref _up, value); 
                // Down mirrors Up only through this setter, so setting Down directly leaves Up
                // unchanged.
                Down = !value;
            }
        }
     

        private long PingHost()
        {
            // -1 means no reply and stays when Send throws or returns a non-success status.
            long ret = -1;

            Thread t = new Thread(() =>
            {
                Ping p = new Ping();
                try
                {
                    // Name is passed to Ping.Send as the host, with a 2000 ms timeout.
                    var r = p.Send(Name, 2000);
                    if (r != null && r.Status == IPStatus.Success)
                    {
                        ret = r.RoundtripTime;
                    }
                }
                catch
                {

                }
                return;
            });
            t.Start();
            // Join returns false if the ping thread outlives two seconds; its late result is then
            // ignored, and Reachable is true only when the host answered in time.
            long result = t.Join(2000) ? ret : -1;
            Reachable = result >= 0;
            return result;
        }
    }
}
