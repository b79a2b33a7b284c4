/*
 * Builds the Illustrate auto-project. It looks up the highest registered Illustrate definition
 * and, if one exists, shows a progress dialog and creates one project with a fresh system
 * environment and license context. The returned list holds zero or one project, and failures are
 * logged rather than thrown.
 */
using AutoProjectApp.DApp;
using Database.Model.System;
using Database.Model.Templates.System;
using NLog;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Messages;
using System;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.Illustrate.Builder
{
    [GTProjectBuilder]
    internal class GTIllustrateProjectBuilder :
        GTAutoProjectBuilder<GTAutoProjectLicenseContext, GTCreoProjectDto>
    {
        public GTIllustrateProjectBuilder() : base(new GTAutoProjectLicenseContext())
        {
        }

        protected override List<IGTGenericProject> DoCreateAutoProject()
        {
            var tAutoProjects = new List<IGTGenericProject>();


            try
            {
                // If no definition is found, the result is null, creation is skipped and the list
                // stays empty.
                var tAppDef = (GTIllustrateAppDefinition)GTAppDefinitionRegistry.GetRegistry()
                    .GetHighestByNameAndRelease(typeof(GTIllustrateAppDefinition), "Illustrate");
                if (tAppDef != null)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(
                        global::Shared.Const.GTShowMessageConst.Project, "Illustrate"));

                    var sysEnvsInter = new GTAutoProjectSysEnv();
                    var sysEnvs = new GTTblSystemEnv();
                    // The project sees the new environment table only through its interface view.
                    sysEnvsInter.StandardSystemEnvs = sysEnvs.AsInterface();

                    var prj = new GTIllustrateProject(new GTIllustrateApp(tAppDef),
                        NewAutoProjectDto(tAppDef), sysEnvsInter, new GTAutoProjectLicenseContext());
                    tAutoProjects.Add(prj);
                }
            }
            catch (Exception ex)
            {
                // Logs the message at error level and the full exception at debug level; since Add
                // is the last step in the try, the list comes back empty.
                Logger.Error(ex.Message);
                Logger.Debug(ex);
            }

            return tAutoProjects;
        }

        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            // Returns null for every DTO; only DoCreateAutoProject produces Illustrate projects
            // here.
            return null;
        }

        private static readonly Logger Logger = LogManager.GetLogger($"{typeof(App)}");

    }
}
