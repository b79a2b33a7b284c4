/*
 * Builds the list of Inventor app definitions by creating an instance of each type that
 * GTClassUtil.GetClassesOfType returns for GTGenericInventorAppDefinition and collecting
 * everything each instance's FindAll yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.DApp.Generic;
using Shared.Util;
using GARDENOR.Shared.DApp.Generic.Builder;

namespace GARDENOR.Core.DApp.Inventor
{
	internal class GTInventorDefinitionBuilder : GTAbstractDefinitionBuilder
	{
		protected override List<IGTAppDefinition> DoCreate()
		{
			var ret = new List<IGTAppDefinition>();
			var types = GTClassUtil.GetClassesOfType(typeof(GTGenericInventorAppDefinition));
			// Each type needs a public parameterless constructor, and each must implement
			// IGTInventorDefinition, or this cast throws.
			var defs = types.Select(def => (IGTInventorDefinition) Activator.CreateInstance(def));
			foreach (var def in defs)
			{
				ret.AddRange(def.FindAll());
			}

			return ret;
		}
	}
}
