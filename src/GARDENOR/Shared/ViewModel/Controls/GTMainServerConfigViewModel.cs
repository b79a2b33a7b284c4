/*
 * Translates the main sync server's service.push.whitelist setting between its stored form and a
 * mode choice plus an editable directory list. DoReadConfigFile loads the file, then InitPushList
 * turns the stored value into a mode string and fills PushList. SaveAsFile maps the mode back
 * before DoSaveAsFile writes it, so reading must come before editing and saving.
 */
using GARDENOR.Shared.ViewModel.Controls;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace GARDENOR.Shared.ViewModel.Controls
{
    public class GTMainServerConfigViewModel : GTAbstractServerConfigViewModel
    {
        /// <summary>
        /// Mode strings held in PushWhiteList while editing; only none and software are kept as
        /// stored, the others are rewritten on load and save.
        /// </summary>
        const string PushNone = "none";
        const string PushAll = "all data";
        const string PushSystem = "software";
        const string PushDirs = "specify directories";
        const string AddFirewallKey = "service.add.firewall";

        const string ShareSyncIntervalKey = "share.sync.interval";

        const string PushWhiteListKey = "service.push.whitelist";
        public GTSyncServerConfigItem AddFirewall => GetValue(AddFirewallKey);

        public ObservableCollection<GTWhiteListItem> PushList { get; set; }
        public GTSyncServerConfigItem PushWhiteList => GetValue(PushWhiteListKey);

        public GTSyncServerConfigItem ShareSyncInterval => GetValue(ShareSyncIntervalKey);

        public GTMainServerConfigViewModel() : base()
        {
            ServiceType.ConfigValue = "main";
            ShareSyncInterval.ConfigValue = "480";
            AddFirewall.ConfigValue = "1";
            PushWhiteList.ConfigValue = PushNone;

            PushList = new System.Collections.ObjectModel.ObservableCollection<GTWhiteListItem>();
        }

        protected override string GetServerPath()
        {
            return SyncSource.ConfigValue;
        }

        /// <summary>
        /// Clear comes before InitPushList so a second read does not append to old entries;
        /// ServiceType is set again after reading so the loaded file cannot change it.
        /// </summary>
        public void DoReadConfigFile(string mainServer)
        {
            ServerName = mainServer;
            ReadConfigFile(mainServer);
            ServiceType.ConfigValue = "main";

            PushList.Clear();
            InitPushList();
            PushList.Add(new GTWhiteListItem(""));
        }

        public override GTSyncServerDto SaveAsFile(string mainServer)
        {
            // Example: in directory mode with items a, empty, b this stores a,b; with only empty
            // items it falls back to none; all data is stored as an empty string.
            PushWhiteList.ConfigValue = PushWhiteList.ConfigValue switch
            {
                PushAll => string.Empty,
                PushDirs => PushList.Any(x => !x.Item.IsEmpty())
                    ? string.Join(',', PushList.Where(x => !x.Item.IsEmpty()).Select(x => x.Item))
                    : PushNone,
                _ => PushWhiteList.ConfigValue
            };

            return DoSaveAsFile(mainServer);
        }

        void InitPushList()
        {
            var push = PushWhiteList.ConfigValue;
            if (push == PushNone || push == PushSystem)
            {
                return;
            }

            // An empty stored value means all data, and a comma list such as a,b becomes two
            // selected items with the mode set to specify directories.
            if (PushWhiteList.ConfigValue.IsEmpty())
            {
                PushWhiteList.ConfigValue = PushAll;
                return;
            }

            foreach (var item in PushWhiteList.ConfigValue.Split(','))
            {
                PushList.Add(new GTWhiteListItem(item) { IsSelected = true });
            }

            PushWhiteList.ConfigValue = PushDirs;
        }
    }
}
