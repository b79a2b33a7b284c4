/*
 * Builds Drafting definitions by creating one instance of each type found for
 * GTAbstractDraftingAppDefinition and collecting whatever installs each one finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.CedDrafting
{
    internal class GTDraftingDefinitionBuilder : GTAutoProjectDefinitionBuilder
    {
        protected override List<IGTAppDefinition> DoCreate()
        {
            var list = new List<IGTAppDefinition>();

            // Each found type is created through Activator with no arguments, so it needs a public
            // parameterless constructor or the call throws.
            foreach (var draftingDef in GTClassUtil.GetClassesOfType(typeof(GTAbstractDraftingAppDefinition)).Select(def => (IGTCoCreateDefinition)Activator.CreateInstance(def)!))
            {
                // FindAll may return nothing, so a type with no matching install adds no entries.
                list.AddRange(draftingDef.FindAll());
            }
            return list;
        }
    }
}
