using System;
using System.Collections.Generic;
using System.Linq;
using GARDENOR.Shared.DApp.Generic.Builder;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.SolidWorks
{
    /// <summary>
    /// The builder class that will discover, load and build all available valid installations of SolidWorks which
    /// can be found on the system.
    /// </summary>
    internal class GTSolidWorksDefinitionBuilder : GTAbstractDefinitionBuilder
    {
        /// <summary>
        /// Instantiates every definition type derived from GTGenericSolidWorksAppDefinition and
        /// gathers the installations each one finds.
        /// </summary>
        protected override List<IGTAppDefinition> DoCreate()
        {
            List<IGTAppDefinition> list = new List<IGTAppDefinition>();

            // Each type needs a public parameterless constructor for Activator.CreateInstance and
            // must implement IGTSolidWorksDefinition, or the cast throws.
            IEnumerable<IGTSolidWorksDefinition> definitions =
                GTClassUtil.GetClassesOfType(typeof(GTGenericSolidWorksAppDefinition))
                    .Select((Type def) => (IGTSolidWorksDefinition)Activator.CreateInstance(def));
            {
                // The query is lazy, so the definitions are created only while this loop runs.
                foreach (IGTSolidWorksDefinition definition in definitions)
                {
                    list.AddRange(definition.FindAll());
                }
            }

            return list;
        }
    }
}
