/*
 * Builds the list of Creo definitions by walking every GTCreoAppId and turning each of its valid
 * release names into a GTProePathId. It then creates the definition type tied to that path id,
 * passing the app id as the constructor argument. Each definition's FindAll results are merged in,
 * and any step that fails is logged and skipped, so one bad release does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Api.Enums.SUT;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic.Builder;
using Shared.DApp.Generic;
using Shared.Enums;

namespace GARDENOR.Core.DApp.Creo
{
    internal class GTCreoDefinitionBuilder : GTAbstractDefinitionBuilder
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

        protected override List<IGTAppDefinition> DoCreate()
        {
            var values = Enum.GetValues(typeof(GTCreoAppId));
            var definitions = new List<IGTAppDefinition>();
            foreach (GTCreoAppId id in values)
            { 
                foreach (var releaseType in id.GetValidReleasesAttribute())
                {
                    try
                    {
                        // Release names that don't parse as a GTProePathId, or whose path id has
                        // no definition type, are skipped without logging.
                        if (!Enum.TryParse(releaseType, out GTProePathId _id))
                        {
                            continue;
                        }
                        var definitionType = _id.GetDefinitionAttribute();
                        if (definitionType == null)
                        {
                            continue;
                        }

                        try
                        {
                            var definition = (IGTAppDefinition)Activator.CreateInstance(definitionType, id);
                            // Union removes entries that the definitions' Equals and GetHashCode
                            // overrides treat as equal, so duplicates found through different ids
                            // or releases are kept once.
                            definitions = definitions.Union(definition.FindAll()).ToList();
                        }
                        catch (Exception e)
                        {
                            Logger.Debug(e, "Class not type of Definition");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error("No Value found for {0}", releaseType);
                        Logger.Debug(e);
                    }
                }
            }
            return definitions;
        }
    }
}
