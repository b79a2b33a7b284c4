using GARDENOR.Shared.DApp.Generic.Builder;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.CoCreate;

/// <summary>
/// Asks one instance of each concrete Modeling definition for the installs it finds in the registry.
/// </summary>
internal class GTModelingDefinitionBuilder : GTAbstractDefinitionBuilder
{
    protected override List<IGTAppDefinition> DoCreate()
    {
        var ret = new List<IGTAppDefinition>();
        foreach (var def in GTClassUtil.GetClassesOfType(typeof(GTAbstractModelingAppDefinition)).Select(t => (IGTModelingDefinition)Activator.CreateInstance(t)!))
        {
            ret.AddRange(def.FindAll());
        }
        return ret;
    }
}
