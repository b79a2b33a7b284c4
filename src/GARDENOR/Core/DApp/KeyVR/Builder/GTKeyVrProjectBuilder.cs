/*
 * Builds the single KeyVR auto-project from the highest registered KeyVR definition found under
 * the name "KeyShot". It shows a progress dialog before building the project, which gets a fresh
 * system environment and license context. On any failure it logs and returns whatever was
 * collected, so callers get an empty list rather than an exception.
 */
using Database.Model.System;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.KeyVR;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using NLog;
using PostSharp.Patterns.Contracts;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.Messages.Impl;
using System;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.KeyVR.Builder
{
    [GTProjectBuilder]
    internal class GTKeyVrProjectBuilder : GTAutoProjectBuilder<AutoProjectApp.DApp.GTAutoProjectLicenseContext, GTCreoProjectDto>
    {
        /// <summary>
        /// Logs under the application type's name, shared with other loggers that use it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        public GTKeyVrProjectBuilder() : base(new AutoProjectApp.DApp.GTAutoProjectLicenseContext())
        {
        }

        protected override List<IGTGenericProject> DoCreateAutoProject()
        {
            var list = new List<IGTGenericProject>();

            try
            {
                // The cast throws if the registry returns another definition type, and the catch
                // below turns that into an empty list.
                var kv = (GTGenericKeyVrAppDefinition)GTAppDefinitionRegistry.GetRegistry().GetHighestByNameAndRelease(typeof(GTGenericKeyVrAppDefinition), "KeyShot");

                // If no KeyVR definition is registered, no dialog is shown and the list stays
                // empty.
                if (kv != null)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(global::Shared.Const.GTShowMessageConst.Project, "KeyShot"));

                    var sysEnv = new Database.Model.Templates.System.GTAutoProjectSysEnv
                    {
                        StandardSystemEnvs = new global::Shared.DB.Model.GTTblSystemEnv().AsInterface()
                    };

                    // The project gets its own license context, separate from the one handed to
                    // the base constructor.
                    var prj = new GTKeyVrProject(new GTKeyVrApp(kv), NewAutoProjectDto(kv), sysEnv, new AutoProjectApp.DApp.GTAutoProjectLicenseContext());

                    list.Add(prj);
                }
            }
            catch (Exception e)
            {
                // The message goes to the error log and the full exception, with its stack trace,
                // only to the debug log.
                Logger.Error(e.Message);
                Logger.Debug(e);
            }

            return list;
        }

        /// <summary>
        /// Returns null for any DTO, so callers cannot rebuild a KeyVR project from a stored
        /// record.
        /// </summary>
        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            return null;
        }
    }
}
