/*
 * Collects application definitions from every IGTDefinitionBuilder instance that GTClassUtil
 * supplies and stores them in the shared GTAppDefinitionRegistry. A builder that throws or returns
 * null adds an empty list, so one failing builder does not stop the others. When the scan ends, a
 * GTAppDefinitionBuildedMessage carrying the force flag is sent.
 */
using NLog;
using Shared.DApp.Generic;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp
{
    public class GTAppDefinitionBuilder
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        public void ReadDefinitions(bool force)
        {
            try
            {
                Logger.Info("Start scanning for applications");

                var registry = GTAppDefinitionRegistry.GetRegistry();
                foreach (IGTDefinitionBuilder builder in GTClassUtil.GetInstancesForType<IGTDefinitionBuilder>(typeof(IGTDefinitionBuilder)))
                {
                    try
                    {
                        registry.StoreDefinition(builder.Create() ?? new List<IGTAppDefinition>());
                    }
                    catch
                    {
                        registry.StoreDefinition(new List<IGTAppDefinition>());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while scanning for projects.");
            }
            finally
            {
                Logger.Info("Finished scanning for applications");
                // This runs in finally, so listeners are notified even when the scan itself
                // throws.
                GTMessenger.Send(new GTAppDefinitionBuildedMessage(force, null));
            }
        }
    }
}
