/*
 * Holds editable sync-server settings and saves a satellite server's path to the database. A
 * config item marks itself Changed when any of its other properties raises a change notification.
 * Each time ServerPath is assigned, including in the constructor, the satellite view model writes
 * its server name, path and config file name to a sync-server record. The save is sent through the
 * UI dispatcher.
 */
using System;
using System.ComponentModel;
using PostSharp.Patterns.Model;
using Shared.DB.DTO;
using Shared.Extensions;
using Shared.Threading;
using Shared.ViewModel;
using GARDENOR.Context;

namespace GARDENOR.Shared.ViewModel.Controls
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public class GTSyncServerConfigItem : GTBindableBaseNoValidation
	{
		public GTSyncServerConfigItem(string configKey, string configValue, bool isCommented)
		{
			ConfigKey = configKey;
			ConfigValue = configValue;
			IsCommented = isCommented;
			PropertyChanged += OnChange;
		}

		public bool Changed
		{
			get;
			set;
		}

		public string ConfigKey { get; }

		public string ConfigValue
		{
			get;
			set;
		}

		public bool IsCommented
		{
			get;
			set;
		}

		private void OnChange(object sender, PropertyChangedEventArgs e)
		{
			// Skipping Changed stops the change to the flag itself from counting as an edit.
			if (e.PropertyName != "Changed")
			{
				Changed = true;
			}
		}
	}

	public class GTActiveSatConfigViewModel : GTAbstractServerConfigViewModel
	{
		private string _serverPath;

		public string ServerPath
		{
			get { return _serverPath; }
			set
			{
				_serverPath = value;
				SaveServerPath();
			}
		}

		public GTActiveSatConfigViewModel()
		{
			ServiceType.ConfigValue = "satellite";
		}

		public GTActiveSatConfigViewModel(string cfgName, string mainServer, string serverPath)
			: base(cfgName, mainServer)
		{
			ServiceType.ConfigValue = "satellite";
			ServerPath = serverPath;
			ResetChanged();
		}

		protected override string GetServerPath()
		{
			return ServerPath;
		}

		private void SaveServerPath()
		{
			try
			{
				var syncServers = GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.GetSyncServers();
				var serverName = ServerName;
				// If the config file name differs from the original, ignoring case, the lookup
				// uses the server name taken from the original file. That way a renamed file can
				// still match its existing record.
				if (!OriginalFileName.IsEmpty() && !string.Equals(OriginalFileName, ConfigFileName, StringComparison.OrdinalIgnoreCase))
				{
					serverName = GetServerName(OriginalFileName);
				}
				var syncServer = syncServers.Find(x => string.Equals(x.TxtServername, serverName, StringComparison.OrdinalIgnoreCase))
					?? new GTSyncServerDto();
				syncServer.TxtServername = ServerName;
				syncServer.TxtPath = GetServerPath();
				syncServer.ConfigFileName = ConfigFileName;
				GTDispatcherHelper.CheckBeginInvokeOnUI(() => GTContextProvider.LazyLoadContext.SutDbContext.Value.Db.SaveSyncServer(syncServer));
			}
			catch
			{
				// Ignore
			}
		}
	}
}
