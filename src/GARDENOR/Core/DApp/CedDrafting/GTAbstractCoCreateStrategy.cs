/*
 * Base for strategies that find installed application definitions and answer version and path
 * questions for one definition of type D. A definition hands itself in through SetDefinition.
 * ReadRegistry passes a new empty list to the subclass's CreateDefinition and returns whatever the
 * subclass added to it.
 */
using System.Collections.Generic;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CedDrafting
{
	public abstract class GTAbstractCoCreateStrategy<D> : IGTCoCreateStrategy where D : IGTCoCreateDefinition
	{
		protected D Definition { get; set; }
		public string RegVersion { get; }

		protected GTAbstractCoCreateStrategy(string regVersion)
		{
			RegVersion = regVersion;
		}

		public abstract long ConvertToComparableVersion(string version);

		public abstract long GetComparableVersion();

		public abstract string GetExecFile();

		public abstract string GetExecutionDir();

		public abstract string GetInstallDir();

		public abstract string GetRelease();

		public abstract string GetVersion();

		protected abstract void CreateDefinition(List<IGTAppDefinition> list);

		public IEnumerable<IGTAppDefinition> ReadRegistry()
		{
			var draftingDefs = new List<IGTAppDefinition>();
			CreateDefinition(draftingDefs);
			return draftingDefs;
		}

		public void SetDefinition(IGTCoCreateDefinition d)
		{
			// The cast throws when d is not a D. Every query in the subclasses reads Definition,
			// so this must run before any of them.
			Definition = (D)d;
		}
	}
}
