using App_AutoCad.DApp.AutoCad.Enums;
using GARDENOR.Shared.DApp.Generic;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.AutoCad;

/// <summary>
/// Builds the definition list for every AutoCAD app id except AutoCadLt, which the loop skips; LT
/// definitions come through the parameterless fallback instead.
/// </summary>
internal class GTAutoCadDefinitionBuilder : GTAutoProjectDefinitionBuilder
{
    protected override List<IGTAppDefinition> DoCreate()
    {
        var values = Enum.GetValues(typeof(GTAutoCadAppId));
        var list = new List<IGTAppDefinition>();
        var setOnlyProduct = new List<Type>();
        var autoCadDefs = GTClassUtil.GetClassesOfType(typeof(GTGenericAutoCadAppDefinition)).ToList();
        foreach (GTAutoCadAppId value in values)
        {
            if (value != GTAutoCadAppId.AutoCadLt)
                CreateAndAddToList(list, autoCadDefs, value, setOnlyProduct);
        }

        return list;
    }


    /// <summary>
    /// Each definition type is first tried with the app id constructor; a type without one throws
    /// and is then built parameterless, at most once per build.
    /// </summary>
    private static void CreateAndAddToList(List<IGTAppDefinition> list, IEnumerable<Type> autoCadDefs, GTAutoCadAppId v, List<Type> setOnlyProduct)
    {
        foreach (var type in autoCadDefs)
        {
            try
            {
                // For LT types this throws because they only have a parameterless constructor,
                // which sends them to the catch branch.
                var created = (IGTAutoCadDefinition)Activator.CreateInstance(type, v)!;
                list.AddRange(created.FindAll());
            }
            catch
            {
                // Guards against adding the same parameterless definition twice within one build.
                if (!setOnlyProduct.Contains(type))
                {
                    var created = (IGTAutoCadDefinition)Activator.CreateInstance(type)!;
                    list.AddRange(created.FindAll());
                    setOnlyProduct.Add(type);
                }
            }
        }
    }
}
