/*
 * Declares two contracts for a Creo application: a definition that adds release, borrow-batch and
 * common-files values to IGTAppDefinition, and a strategy covering versions, languages,
 * directories, start strings, PSF files and registry reads. Both declare GetExecFile, so either
 * can answer for the executable.
 */
using System.Collections.Generic;
using Api.Enums.SUT;
using Shared.DApp.Generic;
using GARDENOR.Core.DApp.Creo;

namespace Api.DApp.Creo
{
	public interface IGTCreoDefinition : IGTAppDefinition
	{
		string BorrowBat { get; }

		string CommonFilesLocation { get; }

		string Release { get; }

		string GetExecFile();
	}

	public interface IGTCreoStrategy
	{
		void ApplyLangValues();

		long ConvertToComparableVersion(string version);

		List<GTCreoLangId> GetAllLangs();

		string GetCommonsDirRelative();

		long GetComparableVersion();

		/// <summary>
		/// The four arguments feed one returned start string.
		/// </summary>
		string GetCreoStartString(string psf, bool borrow, string commandArgs, bool useAlternativeExe);

		string GetExecFile();

		string GetExecutionDir();

		string GetInstallDir();

		List<GTCreoLangId> GetInstalledLangs();

		string GetPfPlStatus();

		string GetProeRelease();

		string GetPsfFile(string psf, bool useTempLocation);

		string GetRelease();

		string GetTextDir();

		string GetVersion();

		string GetWtTemplate();

		/// <summary>
		/// Results are typed as the general IGTAppDefinition, not Creo-specific definitions.
		/// </summary>
		IEnumerable<IGTAppDefinition> ReadRegistry();

		void SetByPath(string path);

		void SetDefinition(GTGenericCreoAppDefinition definition);

		void WritePsfKey(GTCreoApp app, string gardenorPsf);
	}
}
