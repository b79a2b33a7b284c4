/*
 * Builds the view-model for one satellite sync server. The constructor takes a sync-server record
 * and chooses an active or passive config view-model by the config file name. It then loads that
 * server's status JSON from a share on the main server into a GTSatInformation. Before the status
 * is exposed, it may be relabelled. GTSatInformation holds the deserialized data and derives the
 * sync interval from its configuration map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Shared.ViewModel;
using Shared.DB.DTO;
using Shared.Extensions;
using PostSharp.Patterns.Model;

namespace GARDENOR.Shared.ViewModel.Controls
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTSatServer : GTBindableBaseNoValidation
    {
        private GTBaseServerConfigViewModel _satConfig;
        private GTSatInformation _satInfo;
        private GTSyncServerDto _syncServerDto;


        public GTSatServer(GTSyncServerDto syncServerDto, string mainServer)
        {
            _syncServerDto = syncServerDto;
            _satInfo = new GTSatInformation();
            // IsActive reads SyncServerDto, so _syncServerDto must be assigned before this line. A
            // null config file name counts as passive.
            _satConfig = IsActive
                ? new GTActiveSatConfigViewModel(syncServerDto.ConfigFileName, mainServer, syncServerDto.TxtPath)
                : new GTPassiveSatConfigViewModel(syncServerDto.ConfigFileName, mainServer, syncServerDto.TxtPath);
            // If the file is missing or reading it fails, SatInfo stays the empty instance created
            // above.
            ReadResultJson(mainServer);
        }

        public bool IsActive
        {
            // Null-safe: a null name yields null, and null == false is false, so the server is
            // passive. Only a non-null name without the prefix is active.
            get => SyncServerDto.ConfigFileName?.StartsWith("gt_service_share_") == false;
        }

        public GTBaseServerConfigViewModel SatConfig
        {
            get => _satConfig;
            set => _satConfig = value;
        }

        public GTSatInformation SatInfo
        {
            get => _satInfo;
            set => _satInfo = value;
        }

        public GTSyncServerDto SyncServerDto
        {
            get => _syncServerDto;
            set => _syncServerDto = value;
        }

        /// <summary>
        /// Only a "Stopped" status (any case) with both timestamps present is examined. Parse
        /// failures are swallowed and leave the status unchanged.
        /// </summary>
        private void CheckStatus(GTSatInformation satInfo)
        {
            try
            {
                if (string.Equals(satInfo.Status, "Stopped", StringComparison.OrdinalIgnoreCase) && !satInfo.LastShutdown.IsEmpty() && !satInfo.LastStarted.IsEmpty())
                {
                    var d1 = DateTime.Parse(satInfo.LastShutdown);
                    var d2 = DateTime.Parse(satInfo.LastStarted);

                    var diffBetweenDate = d1.Subtract(d2);

                    bool lessThanDuration = diffBetweenDate.TotalMinutes > 0;
                    bool greaterThanDuration = DateTime.UtcNow.Subtract(d1).TotalMinutes >= 60;
                    // The status becomes "Restarting" unless the shutdown is after the start and
                    // at least 60 minutes ago. For example, a start at 10:00, a shutdown at 10:30
                    // and a current UTC time of 11:00 give 30 minutes, so "Restarting".
                    if (!lessThanDuration || !greaterThanDuration)
                    {
                        satInfo.Status = "Restarting";
                    }
                }
            }
            catch
            { }
        }

        private void ReadResultJson(string mainServer)
        {
            try
            {
                string path = $@"\\{mainServer}\GTSTARTER\installdepot\gardenor-service-latest\results\gardenor_satellite_info_{SyncServerDto.TxtServername}.json";
                if (File.Exists(path))
                {
                    var gtSatInformation = JsonConvert.DeserializeObject<GTSatInformation>(File.ReadAllText(path));
                    // The status is adjusted before assignment, so SatInfo never briefly shows the
                    // raw "Stopped".
                    CheckStatus(gtSatInformation);
                    SatInfo = gtSatInformation;
                }
            }
            catch
            { }
        }
    }

    public class GTSatInformation
    {
        public Dictionary<string, string> Configuration { get; set; }
        public string LastShutdown { get; set; }
        public string LastStarted { get; set; }
        public string LastSyncTime { get; set; }
        public string ServiceType { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Returns 0 when Configuration is null, ServiceType is empty, the key is absent or the
        /// value is not an integer. For example, ServiceType "PassiveX" with "share.sync.interval"
        /// set to "15" gives 15.
        /// </summary>
        public int SyncInterval
        {
            get
            {
                if (Configuration == null || ServiceType.IsEmpty())
                    return 0;

                string interval;
                if (!Configuration.TryGetValue(ServiceType.StartsWith("Passive") ? "share.sync.interval" : "service.sync.interval", out interval))
                    return 0;

                int syncInterval;
                if (!int.TryParse(interval, out syncInterval))
                    return 0;

                return syncInterval;
            }
        }
    }
}
