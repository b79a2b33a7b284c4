/*
 * Edits the config of a passive satellite share, whose server name follows its share name and
 * whose config file is gt_service_share_ plus that name. The constructor that takes a config name
 * loads it through the base class, then fills an empty share name and path with the server name
 * and the given path. After that it subscribes, so later edits to ShareName rename the server.
 */
using GARDENOR.Shared.ViewModel.Controls;
using Shared.DB.DTO;
using System.Windows;
using Shared.Extensions;
using System;
using System.ComponentModel;

namespace GARDENOR.Shared.ViewModel.Controls
{
    public class GTPassiveSatConfigViewModel : GTBaseServerConfigViewModel
    {
        const string ShareNameKey = "service.share.name";
        const string SharePathKey = "service.satellite.share";

        public GTSyncServerConfigItem ShareName => GetValue(ShareNameKey);
        public GTSyncServerConfigItem SharePath => GetValue(SharePathKey);

        public GTPassiveSatConfigViewModel() : base()
        {
            ShareName.ConfigValue = string.Empty;
            WeakEventManager<GTSyncServerConfigItem, PropertyChangedEventArgs>.AddHandler(ShareName, nameof(GTSyncServerConfigItem.PropertyChanged), ShareName_PropertyChanged);
            SharePath.ConfigValue = string.Empty;
        }
        public GTPassiveSatConfigViewModel(string cfgName, string mainServer, string serverPath) : base(cfgName, mainServer)
        {
            if (ShareName.ConfigValue.IsEmpty()) ShareName.ConfigValue = ServerName;
            if (SharePath.ConfigValue.IsEmpty()) SharePath.ConfigValue = serverPath;

            // Subscribing after the defaults are filled keeps those assignments out of the
            // handler; the weak subscription keeps the item from holding this view model alive.
            WeakEventManager<GTSyncServerConfigItem, PropertyChangedEventArgs>.AddHandler(ShareName, nameof(GTSyncServerConfigItem.PropertyChanged), ShareName_PropertyChanged);
            ResetChanged();
        }

        protected override string GetServerName(string cfg)
        {
            // Example: gt_service_share_alpha.cfg gives alpha and gt_service_beta.cfg gives beta;
            // Replace acts on every occurrence of the text.
            cfg = cfg.Replace(".cfg", "");
            return cfg.Replace(cfg.StartsWith("gt_service_share_") ? "gt_service_share_" : "gt_service_", "");
        }

        protected override string GetServerPath()
        {
            return SharePath.ConfigValue;
        }

        protected override void SetConfigFileName()
        {
            // Builds the name that GetServerName turns back into ServerName.
            ConfigFileName = "gt_service_share_" + ServerName + ".cfg";
        }

        private void ShareName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(GTSyncServerConfigItem.ConfigValue))
            {
                return;
            }

            ServerName = ShareName.ConfigValue;
        }
    }
}
