/*
 * Declares the largest system-env contract. It covers copy and delete flags per config file kind
 * and location, mapkey extraction, install options, license and flex server settings, Wc-prefixed
 * connection values and working directories. Besides the four base interfaces shared with the
 * other system-env contracts, it also takes IGTHasCredentials. Most switches are GTYesNo and
 * several choices use dedicated enums. Counts, durations and thread numbers are nullable ints, so
 * null is a state separate from 0.
 */
using Api.Enums.SUT;
using CreoApp.Install.Enum;
using Entities.Model.Templates.System;
using Shared.Enums.SUT;

namespace Database.Model.Templates.System;

public interface IGTCreoSystemEnvs : IGTHasStandardSystemEnvs, IGTHasDefaults<IGTCreoSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs, IGTHasCredentials
{
	GTYesNo AutoReg { get; set; }

	GTYesNo AutoRen { get; set; }

	GTYesNo CalLicExtensions { get; set; }

	GTYesNo CompressWs { get; set; }

	GTYesNo ConfigInHome { get; set; }

	/// <summary>
	/// CopyConfigPro, CopyConfigSup and CopyConfigUi use the same Pro, Sup and Ui suffixes as the
	/// members of GTCreoConfigType.
	/// </summary>
	GTYesNo CopyConfigPro { get; set; }

	GTYesNo CopyConfigSup { get; set; }

	GTYesNo CopyConfigUi { get; set; }

	GTYesNo CopyConfVal { get; set; }

	string CreoAgentHome { get; set; }

	string Data { get; set; }

	int? DefaultLicBorrowDuration { get; set; }

	/// <summary>
	/// Each Del* flag combines a file kind (ConfigPro, ConfigSup, ConfigUi or MapkeysPro) with a
	/// location (AltPath, Home, Start or Text). Not every pairing exists; for example, there is no
	/// DelConfigSupInHome or DelConfigSupInStart.
	/// </summary>
	GTYesNo DelConfigProInAltPath { get; set; }

	GTYesNo DelConfigProInHome { get; set; }

	GTYesNo DelConfigProInStart { get; set; }

	GTYesNo DelConfigProInText { get; set; }

	GTYesNo DelConfigSupInAltPath { get; set; }

	GTYesNo DelConfigSupInText { get; set; }

	GTYesNo DelConfigUiInAltPath { get; set; }

	GTYesNo DelConfigUiInHome { get; set; }

	GTYesNo DelConfigUiInStart { get; set; }

	GTYesNo DelConfigUiInText { get; set; }

	GTYesNo DeleteConfVal { get; set; }

	GTYesNo DelMapkeysProInAltPath { get; set; }

	GTYesNo DelMapkeysProInHome { get; set; }

	GTYesNo DelMapkeysProInText { get; set; }

	GTYesNo DisplayCreoSel { get; set; }

	GTDisplayProjects DisplayInvalidProjects { get; set; }

	GTYesNo DisplayLangSel { get; set; }

	GTYesNo DoTaskKills { get; set; }

	GTYesNo DupGroup { get; set; }

	GTYesNo EnableStopBatches { get; set; }

	GTYesNo EnableWfKeys { get; set; }

	/// <summary>
	/// ExtractMapkeysPro uses its own enum, while ExtractMapkeysSup is a plain GTYesNo.
	/// </summary>
	GTExtractMapkeysPro ExtractMapkeysPro { get; set; }

	GTYesNo ExtractMapkeysSup { get; set; }

	GTYesNo FilterCreoLang { get; set; }

	string FreeDiskSpace { get; set; }

	GTYesNo GetLicExtensions { get; set; }

	GTYesNo GetUsedBy { get; set; }

	GTYesNo GtfcAdmin { get; set; }

	GTYesNo InstallDiagnosticTools { get; set; }

	string InstallExecutionPath { get; set; }

	GTYesNo InstallHelp { get; set; }

	/// <summary>
	/// InstallMethod and InstallType both have Inherit as their zero value, so default(T) of either
	/// reads Inherit rather than a concrete choice.
	/// </summary>
	GTCreoInstallMethod InstallMethod { get; set; }

	string InstallTargetFolder { get; set; }

	GTYesNo InstallThumbnailViewer { get; set; }

	GTCreoInstallType InstallType { get; set; }

	/// <summary>
	/// Lang is the enum GTCreoLangId, whereas IGTCedSystemEnvs holds its Lang as a string.
	/// </summary>
	GTCreoLangId Lang { get; set; }

	int? MaxHttpUpload { get; set; }

	int? MaxLicBorrowDuration { get; set; }

	string McConfig { get; set; }

	GTYesNo OnlyProjectKey { get; set; }

	GTYesNo OptimizeActivex { get; set; }

	string PlotConfigDir { get; set; }

	string PlotFileDir { get; set; }

	string ProeDir { get; set; }

	string ProeStdKey { get; set; }

	string ProeUserDir { get; set; }

	int? ProWtThreads { get; set; }

	int? PTCDefaultLicServer { get; set; }

	string PtcWfCache { get; set; }

	string PtcWfRoot { get; set; }

	string SetupFolder { get; set; }

	GTYesNo ShowLics { get; set; }

	GTYesNo ShowNewVersionNotification { get; set; }

	int? StopWssize { get; set; }

	GTYesNo SyncBeforeProjectStart { get; set; }

	GTYesNo SyncOnDisconnect { get; set; }

	GTPsfSyncType SyncProeKeys { get; set; }

	int? TimeoutFlexServer { get; set; }

	string TrailDir { get; set; }

	GTUiFileLocation UiFileLocation { get; set; }

	GTYesNo UseAltPath { get; set; }

	GTTbxSearchMode UsePdm { get; set; }

	string UserConfigDir { get; set; }

	string UserConfigPro { get; set; }

	string UserConfigUi { get; set; }

	string WcContext { get; set; }

	GTSutWcContextType WcContextType { get; set; }

	GTYesNo WcSetOnline { get; set; }

	string WcSrvName { get; set; }

	string WcSrvUrl { get; set; }

	string WcWs { get; set; }

	GTYesNo WriteFireWallEntries { get; set; }

	string XmlFiles { get; set; }

	string AdditionalFiles { get; set; }

	string AltPath { get; set; }

	GTConfigFileLocation ConfigFileLocation { get; set; }

	string BrowserUrls { get; set; }
}
