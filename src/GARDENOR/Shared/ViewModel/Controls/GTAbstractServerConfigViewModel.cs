/*
 * Defines the standard keys of a service configuration and exposes each as a config item through
 * GetValue, which creates an empty item for any key not yet in the collection. The parameterless
 * constructor fills in defaults. It builds the share paths from the main server of a registered
 * GTSyncServerResourceViewModel when one is available. The two-argument constructor leaves the
 * values to the base class, which reads them from the existing file. It also fixes the file naming
 * scheme as "gt_service_<server>.cfg" together with its inverse.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Shared.ViewModel.Controls;
using GARDENOR.ViewModel;
using System;

namespace GARDENOR.Shared.ViewModel.Controls
{
    public abstract class GTAbstractServerConfigViewModel : GTBaseServerConfigViewModel
    {
        #region public members
        /// <summary>
        /// Each getter calls GetValue on every access, so reading a property whose key is not in
        /// the collection appends an empty, active item for it.
        /// </summary>
        public GTSyncServerConfigItem Debug => GetValue(DebugKey);
        public GTSyncServerConfigItem LicServer => GetValue(LicServerKey);
        public GTSyncServerConfigItem RestBaseAddress => GetValue(RestBaseAddressKey);
        public GTSyncServerConfigItem RestPort => GetValue(RestPortKey);
        public GTSyncServerConfigItem ServiceType => GetValue(ServiceTypeKey);
        public GTSyncServerConfigItem SyncInterval => GetValue(SyncIntervalKey);
        public GTSyncServerConfigItem UpdateSource => GetValue(UpdateSourceKey);
        public GTSyncServerConfigItem SyncSource => GetValue(SyncSourceKey);

        #endregion public members

        #region ctor
        protected GTAbstractServerConfigViewModel() : base()
        {
            // The base constructor has already run at this point, so these assignments fill items
            // that were just created by the property getters.
            SyncInterval.ConfigValue = "60";
            Debug.ConfigValue = "0";
            RestPort.ConfigValue = "8092";
            LicServer.ConfigValue = string.Empty;
            GTSyncServerResourceViewModel serverResourceVm = Ioc.Default.GetService<GTSyncServerResourceViewModel>();
            // With a main server named "srv01", this yields \\srv01\gtstarter\caddepot; without a
            // registered resource view model, the path stays empty.
            SyncSource.ConfigValue = serverResourceVm is null ? string.Empty : @"\\" + serverResourceVm.MainServer.TxtServername + @"\gtstarter\caddepot";
            UpdateSource.ConfigValue = serverResourceVm is null ? string.Empty : @"\\" + serverResourceVm.MainServer.TxtServername + @"\gtstarter\installdepot\gardenor-service-latest";
            RestBaseAddress.ConfigValue = serverResourceVm is null ? string.Empty : serverResourceVm.MainServer.RestBase;
        }

        /// <summary>
        /// No defaults are set here; the base constructor reads the values from the file named
        /// after cfg.
        /// </summary>
        protected GTAbstractServerConfigViewModel(string cfg, string mainServer) : base(cfg, mainServer) { }
        #endregion //ctor


        #region interface implementation
        protected override string GetServerName(string cfg)
        {
            // Removes every occurrence of the prefix and the extension, so "gt_service_alpha.cfg"
            // gives "alpha".
            return cfg.Replace("gt_service_", "").Replace(".cfg", "");
        }

        protected override void SetConfigFileName()
        {
            // Called from the ServerName setter, so renaming the server also renames the target
            // file, e.g. "alpha" becomes "gt_service_alpha.cfg".
            ConfigFileName = "gt_service_" + ServerName + ".cfg";
        }

        #endregion //interface implementation
        #region constants

        /// <summary>
        /// All keys are lowercase because ReadConfigFile lowercases keys before matching them
        /// against items.
        /// </summary>
        protected const string DebugKey = "debug";
        protected const string LicServerKey = "service.lic.server";
        protected const string RestBaseAddressKey = "service.rest.baseaddress";
        protected const string RestPortKey = "service.rest.port";
        protected const string ServiceTypeKey = "service.type";
        protected const string SyncIntervalKey = "service.sync.interval";
        protected const string SyncSourceKey = "service.sync.source";
        protected const string UpdateSourceKey = "service.update.source";   
        #endregion//constants
    }
}
