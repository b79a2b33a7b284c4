/*
 * Declares a cloneable project configuration with its directories, image, sort position, comment
 * and external start command. DataDir and InstallDir are non-nullable, while UseExternStart is an
 * int? rather than GTYesNo.
 */
using System;
using App_AutoCad.DApp.AutoCad.Enums;
using Shared.DApp;
using Shared.Enums.SUT;

namespace Database.Model.Templates.System;

public interface IGTAcadProject : IGTProjectConfiguration, ICloneable
{
	string DataDir { get; set; }

	string InstallDir { get; set; }

	string? ProjectDir { get; set; }

	string? ProjectImage { get; set; }

	int SortPos { get; set; }

	string? StartupFolder { get; set; }

	string? Comment { get; set; }

	string? ExternStartCmd { get; set; }

	string? ExternStartCmdArgs { get; set; }

	GTYesNo SyncBeforeProjectStart { get; set; }

	int? UseExternStart { get; set; }

	GTAutoCadVersion Version { get; set; }

	GTAutoCadAppId AppId { get; set; }
}
