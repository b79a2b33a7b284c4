/*
 * Finds types by reflection across the assemblies loaded in the current AppDomain and turns them
 * into instances. GetClassesOfType keeps concrete types assignable to a given type, and
 * GetInstancesForType instantiates them. GetInstancesForProjectBuilder instantiates types marked
 * with GTProjectBuilderAttribute, taken only from the gardenor dll or exe. Both instance builders
 * call each type's parameterless constructor, then log and skip any type that fails to construct
 * or cast to T, so the returned list may be shorter than the list of types found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Shared.DApp.Generic.Interfaces;

namespace Shared.Util;

public static class GTClassUtil
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTClassUtil).ToString());

    /// <summary>
    /// The scan is lazy: assemblies are read only when the result is enumerated. An assembly whose
    /// GetTypes throws contributes nothing, and the given type itself is included if it is
    /// concrete.
    /// </summary>
    public static IEnumerable<Type> GetClassesOfType(Type type)
    {
        return AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s =>
            {
                try
                {
                    return s.GetTypes();
                }
                catch
                {
                    return Array.Empty<Type>();
                }
            })
            .Where(p => type.IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract);
    }

    public static List<T> GetInstancesForProjectBuilder<T>()
    {
        var types = new List<Type>();
        // Dynamic assemblies are excluded first because reading Location on them is not
        // meaningful; only gardenor.dll or gardenor.exe are searched, whatever the case of the
        // name.
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                     .Where(assembly =>
                         !assembly.IsDynamic && (assembly.Location.EndsWith("gardenor.dll", StringComparison.OrdinalIgnoreCase) ||
                                                 assembly.Location.EndsWith("gardenor.exe", StringComparison.OrdinalIgnoreCase))))
            types.AddRange(GetTypesWithHelpAttribute(assembly));

        var instances = new List<T>();
        foreach (var t in types)
            try
            {
                // Abstract or interface types that carry the attribute also reach this line; their
                // CreateInstance throws, and the catch below logs it.
                instances.Add((T)Activator.CreateInstance(t));
            }
            catch (Exception e)
            {
                Logger.Error("Can not instantiate {0}. Reason {1}", t.FullName, e);
            }

        return instances;
    }

    public static List<T> GetInstancesForType<T>(Type type)
    {
        var types = GetClassesOfType(type);
        var instances = new List<T>();

        foreach (var t in types)
            try
            {
                instances.Add((T)Activator.CreateInstance(t));
            }
            catch (Exception e)
            {
                Logger.Error("Can not instantiate {0}. Reason {1}", t.FullName, e);
            }

        return instances;
    }

    static IEnumerable<Type> GetTypesWithHelpAttribute(Assembly assembly)
    {
        try
        {
            // GetTypes runs when the query is built, so its exceptions are caught here. The
            // attribute check, which also looks at inherited attributes, runs later, when the
            // caller enumerates the result.
            return from type in assembly.GetTypes()
                where type.GetCustomAttributes(typeof(GTProjectBuilderAttribute), true).Length > 0
                select type;
        }
        catch
        {
            return new List<Type>(0);
        }
    }
}
