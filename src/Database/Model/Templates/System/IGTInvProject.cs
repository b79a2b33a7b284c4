/*
 * Declares a cloneable project configuration whose version and language come from
 * GTInventorVersion and GTInventorLang. Unlike IGTAcadProject, Comment is non-nullable here.
 * FilterLang and SyncBeforeProjectStart are nullable shorts rather than GTYesNo.
 */
using System;
using App_Inventor.DApp.Inventor.Enums;
using Shared.DApp;
using Shared.Enums.SUT;

namespace Database.Model.Templates.System;

public interface IGTInvProject : IGTProjectConfiguration, ICloneable
{
	string DataDir { get; set; }

	string InstallDir { get; set; }

	string? ProjectDir { get; set; }

	string? ProjectImage { get; set; }

	int SortPos { get; set; }

	string? StartupFolder { get; set; }

	string Comment { get; set; }

	GTYesNo UseReadOnlyMode { get; set; }

	GTInventorVersion Version { get; set; }

	GTInventorLang Lang { get; set; }

	string? ContentCenterDir { get; set; }

	GTYesNo Pdm { get; set; }

	short? FilterLang { get; set; }

	string? ExternStartCmd { get; set; }

	string? ExternStartCmdArgs { get; set; }

	int? UseExternStart { get; set; }

	short? SyncBeforeProjectStart { get; set; }
}
