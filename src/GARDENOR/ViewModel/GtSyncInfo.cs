/*
 * Holds sync server status for display and fills it from GTSyncServerInfo messages delivered
 * through GTMessenger to UpdateInformation. Interval and Ping keep raw strings and format them
 * when read, and Interval's text depends on SyncType, Hour and Minute.
 */
using PostSharp.Patterns.Model;

using Shared.ViewModel;
using Shared.Enums.SUT;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.ViewModel
{
    /// <summary>
    /// <see cref="System.ComponentModel.INotifyPropertyChanged"/> implementation for  <see cref="GTSyncInfo"/>.
    /// </summary>
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]

    public class GTSyncInfo : GTBindableBaseNoValidation
    {
        private string _interval;
        private string _ping;

        public GTSyncInfo()
        {
            // The instance is registered as soon as it is constructed, so every GTSyncServerInfo
            // sent after that updates it.
            GTMessenger.Register<GTSyncServerInfo>(this, UpdateInformation);
        }

        public string Hour { get; set; }
        public string Interval
        {
            get
            {
                // With Daily, Hour "6" and Minute "30" this reads "At: 6:30"; any other type with
                // _interval "15" reads "Interval: 15 min".
                if (SyncType == GTSyncCronType.Daily)
                    return "At: " + Hour + ":" + Minute;
                else
                    return "Interval: " + _interval + " min";
            }
            set
            {
                SetProperty(ref _interval, value);
            }
        }

        public string Local { get; set; }

        public string Minute { get; set; }

        public string Ping
        {
            get
            {
                // "42" reads "( 42 ms )", while "n/a" gets no unit and reads "( n/a )".
                if (_ping != "n/a")
                    return "( " + _ping + " ms )";
                else
                    return "( " + _ping + " )";
            }
            set
            {
                SetProperty(ref _ping, value);
            }
        }

        public string Server { get; set; }
        public string SyncMethod { get; set; }

        public GTSyncCronType SyncType { get; set; }

        public string TimeZone { get; set; }
        /// <summary>
        /// A null field in the message keeps the value already held.
        /// </summary>
        private void UpdateInformation(object recipient, GTSyncServerInfo obj)
        {
            if (obj.Hour != null)
                Hour = obj.Hour;
            if (obj.Minute != null)
                Minute = obj.Minute;
            // SyncType is copied with no null check, so every message overwrites it.
            SyncType = obj.SyncType;
            if (obj.Server != null)
                Server = obj.Server;
            if (obj.Local != null)
                Local = obj.Local;
            if (obj.Ping != null)
                Ping = obj.Ping;
            if (obj.Interval != null)
                Interval = obj.Interval;
            if (obj.TimeZone != null)
                TimeZone = obj.TimeZone;
            if (obj.SyncMethod != null)
                SyncMethod = obj.SyncMethod;
        }
    }
}
