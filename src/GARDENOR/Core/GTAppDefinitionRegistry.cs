/*
 * Keeps one process-wide store of application definitions, grouped by each definition's concrete
 * runtime type, and answers lookups by name, version and version range. StoreDefinition fills the
 * store and reports each newly added definition through the telemetry proxy. Name lookups either
 * search one type's list or, through FindByFunction, all lists. Ordering relies on
 * GetComparableRelease and GetComparableVersion.
 */
using static GARDENOR.Context.GTContextProvider;
using Shared.DApp.Generic;
using GARDENORTelemetry.Entities;
using Newtonsoft.Json;
using Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Core
{
    internal class GTAppDefinitionRegistry
    {
        private static readonly GTAppDefinitionRegistry Instance = new();

        /// <summary>
        /// Keyed by def.GetType(), so a lookup with a base or interface type finds nothing unless
        /// that exact type was stored.
        /// </summary>
        private readonly Dictionary<Type, List<IGTAppDefinition>> _definitionStore;

        private GTGlobals Globals => _globalsLazy.Value;

        /// <summary>
        /// Globals are only read inside StoreDefinition, where they supply the telemetry proxy.
        /// </summary>
        private readonly Lazy<GTGlobals> _globalsLazy = LazyLoadContext.Globals;
        private GTAppDefinitionRegistry() => _definitionStore = new();

        /// <summary>
        /// Matches by IsInstanceOfType, so unlike the keyed lookups a base or interface type also
        /// matches; exceptions from a list are swallowed and the next key is tried.
        /// </summary>
        public bool Contains(Type t)
        {
            foreach (var s in _definitionStore.Keys)
            {
                try
                {
                    if (_definitionStore[s].Exists((x) => t.IsInstanceOfType(x)))
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive and searches every type, whereas the overload below uses exact ordinal
        /// equality within one type.
        /// </summary>
        public List<IGTAppDefinition> GetAllByName(string productName)
        => FindByFunction(x => string.Equals(x.GetName(), productName, StringComparison.OrdinalIgnoreCase));


        public List<IGTAppDefinition> GetAllByName(Type type, string productName)
        {
            if (_definitionStore.TryGetValue(type, out var thisType))
            {
                return thisType.Where(x => x.GetName() == productName).ToList();
            }
            return new();
        }

        /// <summary>
        /// Returns the first exact version match, or null when the type is unknown or nothing
        /// matches.
        /// </summary>
        public IGTAppDefinition GetAllByTypeAndVersion(Type type, string version)
        {
            if (_definitionStore.TryGetValue(type, out var thisType))
            {
                return thisType.Find(x => x.GetVersion() == version);
            }
            return null;
        }

        /// <summary>
        /// Filters by name and by the definition's own IsHigherThan/IsLowerThan checks, then takes
        /// the highest comparable version; null if none remain.
        /// </summary>
        public IGTAppDefinition GetHighestBetweenByNameAndRelease(Type type, string productName, string lowest, string highest)
        {
            if (_definitionStore.TryGetValue(type, out var thisType))
            {
                return thisType.Where(x => x.GetName() == productName && x.IsHigherThan(lowest) && x.IsLowerThan(highest)).OrderByDescending(x => x.GetComparableVersion()).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Sorts by release first, then version, and takes the last, so release 2 version 1 beats
        /// release 1 version 9.
        /// </summary>
        public IGTAppDefinition GetHighestByName(string productName)
        => FindByFunction(x => x.GetName() == productName).OrderBy(x => x.GetComparableRelease()).ThenBy(x => x.GetComparableVersion()).LastOrDefault();


        /// <summary>
        /// Only the version is compared here; the release is not part of the ordering.
        /// </summary>
        public IGTAppDefinition GetHighestByNameAndRelease(Type type, string productName)
        {
            if (_definitionStore.TryGetValue(type, out var thisType))
            {
                return thisType.Where(x => x.GetName() == productName).OrderByDescending(x => x.GetComparableVersion()).FirstOrDefault();
            }
            return null;
        }

        public IGTAppDefinition GetLowestByName(string productName)
        => FindByFunction(x => x.GetName() == productName).OrderBy(x => x.GetComparableRelease()).ThenBy(x => x.GetComparableVersion()).FirstOrDefault();


        /// <summary>
        /// Ordering descending and taking the last element yields the lowest comparable version.
        /// </summary>
        public IGTAppDefinition GetLowestByNameAndRelease(Type type, string productName)
        {
            if (_definitionStore.TryGetValue(type, out var thisType))
            {
                return thisType.Where(x => x.GetName() == productName).OrderByDescending(x => x.GetComparableVersion()).LastOrDefault(); ;
            }
            return null;
        }

        public static GTAppDefinitionRegistry GetRegistry() => Instance;

        /// <summary>
        /// A null, empty, "0" or "highest" (any case) lower bound disables the range filter, and
        /// upperBound is then ignored; either way the versions come newest first.
        /// </summary>
        public List<string> GetVersionRange(Type type, string productName, string lowerBound, string upperBound)
        {
            if (lowerBound is null || lowerBound.IsEmpty() || lowerBound.ToLower() == "highest" || lowerBound == "0")
            {
                if (_definitionStore.ContainsKey(type))
                {
                    return _definitionStore[type]
                        .Where(x => x.GetName() == productName)
                        .OrderByDescending(x => x.GetComparableVersion())
                        .Select(x => x.GetVersion())
                        .ToList();
                }
                else
                {
                    return new();
                }
            }
            else
            {
                if (_definitionStore.ContainsKey(type))
                {
                    return _definitionStore[type]
                        .Where(x => x.GetName() == productName && x.IsHigherThan(lowerBound) && x.IsLowerThan(upperBound))
                        .OrderByDescending(x => x.GetComparableVersion())
                        .Select(x => x.GetVersion())
                        .ToList();
                }
                else
                {
                    return new();
                }
            }
        }

        /// <summary>
        /// Only the stored definitions are removed; nothing is sent to telemetry.
        /// </summary>
        public void ResetRegistry() => _definitionStore.Clear();


        /// <summary>
        /// Within one concrete type, a definition whose comparable release already exists is
        /// skipped, so the first one stored for a release wins and telemetry is sent only for added
        /// ones.
        /// </summary>
        public void StoreDefinition(IEnumerable<IGTAppDefinition> definitions)
        {
            foreach (var def in definitions)
            {
                if (!_definitionStore.ContainsKey(def.GetType()))
                {
                    _definitionStore[def.GetType()] = new();
                }

                if (_definitionStore[def.GetType()].All(x => x.GetComparableRelease() != def.GetComparableRelease()))
                {
                    _definitionStore[def.GetType()].Add(def);

                    Globals.TelemetryProxy.SendInventar(new GTTelemetryInventar()
                    {
                        Product = def.GetName(),
                        Version = def.GetVersion(),
                        Details = JsonConvert.SerializeObject(def)
                    });
                }
            }
        }

        /// <summary>
        /// Collects matches across all type lists in dictionary enumeration order; callers that
        /// need an order sort the result themselves.
        /// </summary>
        private List<IGTAppDefinition> FindByFunction(Func<IGTAppDefinition, bool> f)
        {
            var list = new List<IGTAppDefinition>();
            foreach (var k in _definitionStore.Keys)
            {
                list.AddRange(_definitionStore[k].Where(f));
            }
            return list;
        }
    }
}
