/*
 * Describes the free-style "Apps" definition, which places itself in the "Apps" project group with
 * a free-style project creator and holds only a working directory and an executable. Its version
 * data is fixed: both comparable values are zero, the release and version strings are empty, and
 * IsHigherThan and IsLowerThan return true for any argument. FindAll yields no definitions.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.FreeStyle;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.DB.DTO;

namespace GARDENOR.Core.DApp.FreeStyle
{
	public class GTFreeStyleAppDefinition : GTAbstractDefinition, IGTAppDefinition
	{
		private readonly string _executable;

		private readonly string _executionDir;

		public string InstallDir { get; set; }

		public GTFreeStyleAppDefinition()
		{
			AutoGroup = new GTProjectGroup("Apps", GTAutoGroupPositions.FreeStyle, true, new GTFreeStyleProjectCreator(), GTGroupType.Project);
			Name = "Apps";
			SoftwareType = "Apps";
		}

		/// <summary>
		/// Runs the parameterless constructor first for the group and names; that constructor alone
		/// leaves both fields null.
		/// </summary>
		public GTFreeStyleAppDefinition(string workingDir, string executable) : this()
		{
			_executionDir = workingDir;
			_executable = executable;
		}

		public override IEnumerable<IGTAppDefinition> FindAll()
		{
			return new List<IGTAppDefinition>(0);
		}

		public override long GetComparableRelease()
		{
			return 0;
		}

		public override long GetComparableVersion()
		{
			return 0;
		}

		public string GetRelease()
		{
			return string.Empty;
		}

		public string GetVersion()
		{
			return string.Empty;
		}

		public override bool IsHigherThan(string lowest)
		{
			return true;
		}

		public override bool IsLowerThan(string highest)
		{
			return true;
		}

		public string GetExecFile()
		{
			return _executable;
		}

		public string GetExecutionDir()
		{
			return _executionDir;
		}
	}
}
