/*
 * Holds the start settings that IGTCreoSystemEnvs exposes on the view model, mostly as plain
 * nullable or enum auto-properties, and provides one command that dispatches on a string
 * parameter. Text-box buttons pass a key such as "PlotDir" as the command parameter, and the
 * command calls the matching Change method declared elsewhere in the class.
 */
#region

using System;
using System.Windows.Input;
using Api.Enums.SUT;
using Database.Model.Templates.System;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.ViewModel;
using Shared.Enums.SUT;
using Shared.ViewModel;

#endregion

namespace GARDENOR.ViewModel
{
	public sealed partial class GTCreoViewModel :
		GTAbstractProjectViewModel<GTCreoToolTipViewModel>,
		IGTCreoSystemEnvs
	{
		public int? MaxHttpUpload { get; set; }
		public int? MaxLicBorrowDuration { get; set; }
		public string McConfig { get; set; }
		/// <summary>
		/// Unlike its neighbours, this property reads and writes the _minCredentialsEol field
		/// directly, and this accessor adds no checks or change notification.
		/// </summary>
		public DateTime? MinCredentialsEol
		{
			get => _minCredentialsEol;
			set => _minCredentialsEol = value;
		}
		public GTYesNo OnlyProjectKey { get; set; }
		public GTYesNo OptimizeActivex { get; set; }
		public string PlotConfigDir { get; set; }
		public string PlotFileDir { get; set; }
		public string ProeDir { get; set; }
		public string ProeStdKey { get; set; }
		public string ProeUserDir { get; set; }
		public int? ProWtThreads { get; set; }
		public int? PTCDefaultLicServer { get; set; }
		public string PtcWfCache { get; set; }
		public string PtcWfRoot { get; set; }
		public string SetupFolder { get; set; }
		public GTYesNo ShowLics { get; set; }
		public GTYesNo ShowNewVersionNotification { get; set; }
		public IGTStandardSystemEnvs StandardSystemEnvs { get; set; }
		public int? StopWssize { get; set; }
		public GTYesNo SyncBeforeProjectStart { get; set; }
		public GTYesNo SyncOnDisconnect { get; set; }
		public GTPsfSyncType SyncProeKeys { get; set; }
		/// <summary>
		/// Being a non-nullable long, this id reads 0 until it is assigned.
		/// </summary>
		public long SystemEnvId { get; set; }
		/// <summary>
		/// The command is built on first read and cached in _txTBoxButtonCmdWithParameter, so every
		/// later read returns the same instance. CanExecute always returns true, so the buttons are
		/// never disabled.
		/// </summary>
		public ICommand TextBoxButtonCmdWithParameter =>
			_txTBoxButtonCmdWithParameter ?? (_txTBoxButtonCmdWithParameter = new GTSimpleCommand
			{
				ExecuteDelegate = x =>
				{
					// A null or non-string parameter matches nothing and the command does nothing.
					if (x is string str)
					{
						// Each key is checked with a case-sensitive ordinal ==, and all the
						// literals differ, so at most one Change method runs. For example,
						// "PlotDir" calls only ChangePlotDir, while "plotdir" or an unknown key
						// calls nothing.
						if (str == "FixedPath")
						{
							ChangeFixedCreoPath();
						}
						if (str == "Startkey")
						{
							ChangeStartkey();
						}

						if (str == "ProeUserDir")
						{
							ChangeProeUserDir();
						}
						if (str == "DataDir")
						{
							ChangeDataFolder();
						}
						if (str == "WfRoot")
						{
							ChangeWfRoot();
						}
						if (str == "WfCache")
						{
							ChangeWfCache();
						}
						if (str == "TrailDir")
						{
							ChangeTrailDir();
						}
						if (str == "PlotDir")
						{
							ChangePlotDir();
						}
						if (str == "PlotFileDir")
						{
							ChangePlotFileDir();
						}
						if (str == "UserConfigDir")
						{
							ChangeUserConfDir();
						}
						if (str == "AltPath")
						{
							ChangeAltPath();
						}
						if (str == "SetupFolder")
						{
							ChangeSetupFolder();
						}
						if (str == "XmlFiles")
						{
							ChangeXmlFiles();
						}
						if (str == "AdditionalFiles")
						{
							ChangeAdditionalFiles();
						}
						if (str == "InstallTargetFolder")
						{
							ChangeInstallTargetFolder();
						}
						if (str == "InstallExecutionPath")
						{
							ChangeInstallExecutionPath();
						}

					}
				},
				CanExecuteDelegate = _ => true
			});
		public int? TimeoutFlexServer { get; set; }
		public string TrailDir { get; set; }
		public GTUiFileLocation UiFileLocation { get; set; }
		public GTYesNo UseAltPath { get; set; }
		public GTTbxSearchMode UsePdm { get; set; }
		public string UserConfigDir { get; set; }
		public string UserConfigPro { get; set; }
		public string UserConfigUi { get; set; }
		public string WcContext { get; set; }
		public GTSutWcContextType WcContextType { get; set; }
		public GTYesNo WcSetOnline { get; set; }
		public string WcSrvName { get; set; }
	}
}
