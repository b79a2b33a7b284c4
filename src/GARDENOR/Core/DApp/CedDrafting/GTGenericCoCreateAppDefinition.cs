/*
 * Definition base that forwards every version and path query to its strategy S. The constructor
 * registers the definition with the strategy, so the two refer to each other. FindAll returns what
 * the strategy finds in the registry.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CedDrafting
{
	public abstract class GTGenericCoCreateAppDefinition<S> : GTAbstractDefinition, IGTCoCreateDefinition where S : IGTCoCreateStrategy
	{

		protected double ComparableVersion { get; set; }

		public string Exe { get; protected set; }

		public string SoftwareVersion { get; set; }

		protected S Strategy { get; }

		public string Title { get; set; }

		protected GTGenericCoCreateAppDefinition(S strategy, global::Shared.AppStatus.GTAppStates flag) : base(flag)
		{
			Strategy = strategy;
			// Must happen here, before any query, because the strategy's methods all read the
			// definition it was given.
			strategy.SetDefinition(this);
		}


		public override IEnumerable<IGTAppDefinition> FindAll()
		{
			return Strategy.ReadRegistry();
		}

		/// <summary>
		/// The release comparison uses the same number as the version comparison, so the two never
		/// differ.
		/// </summary>
		public override long GetComparableRelease()
		{
			return Strategy.GetComparableVersion();
		}

		public override long GetComparableVersion()
		{
			return Strategy.GetComparableVersion();
		}

		public string GetExecFile()
		{
			return Strategy.GetExecFile();
		}

		public string GetRelease()
		{
			return Strategy.GetRelease();
		}

		public string GetVersion()
		{
			return Strategy.GetVersion();
		}

		/// <summary>
		/// Inclusive: an install at 17.0 U005 (1700005) counts as higher than a lowest bound of
		/// 17.0 U005.
		/// </summary>
		public override bool IsHigherThan(string lowest)
		{
			return Strategy.GetComparableVersion() >= Strategy.ConvertToComparableVersion(lowest);
		}

		/// <summary>
		/// Also inclusive, so a version equal to the highest bound passes.
		/// </summary>
		public override bool IsLowerThan(string highest)
		{
			return Strategy.GetComparableVersion() <= Strategy.ConvertToComparableVersion(highest);
		}

		public string GetExecutionDir()
		{
			return Strategy.GetExecutionDir();
		}

		public string GetInstallDir()
		{
			return Strategy.GetInstallDir();
		}
	}
}
