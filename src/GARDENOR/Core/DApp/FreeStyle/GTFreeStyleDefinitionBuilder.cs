/*
 * Builds a single parameterless free-style definition, but IsActive returns false, so the builder
 * reports itself inactive.
 */
using System.Collections.Generic;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Generic.Builder;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.FreeStyle
{
	class GTFreeStyleDefinitionBuilder : GTAbstractDefinitionBuilder
	{
		protected override List<IGTAppDefinition> DoCreate()
		{
			return new List<IGTAppDefinition>
			{
				new GTFreeStyleAppDefinition(),
			};
		}

		protected override bool IsActive()
		{
			return false;
		}
	}
}
