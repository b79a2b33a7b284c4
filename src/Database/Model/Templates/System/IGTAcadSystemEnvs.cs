/*
 * Declares system-wide settings. Through IGTHasDefaults<IGTAcadSystemEnvs>, SetToDefault returns
 * this same interface type, and Id comes from IGTHasIdentifier.
 */
using Shared.Enums.SUT;

namespace Database.Model.Templates.System;

public interface IGTAcadSystemEnvs : IGTHasStandardSystemEnvs, IGTHasDefaults<IGTAcadSystemEnvs>, IGTHasIdentifier, IGTSystemEnvs
{
	string Data { get; set; }

	int? DefaultLicBorrowDuration { get; set; }

	GTYesNo EnableStopBatches { get; set; }

	GTYesNo FilterLang { get; set; }

	string InstallDir { get; set; }

	int? MaxLicBorrowDuration { get; set; }

	string StartupFolder { get; set; }

	GTYesNo SyncBeforeProjectStart { get; set; }

	string UserConfigDir { get; set; }
}
