/*
 * Builds at most one KeyShot project from the registered definitions. DoCreateAutoProject asks the
 * definition registry for the highest GTGenericKeyShotAppDefinition named "KeyShot" and shows a
 * progress dialog. It then wraps a new app, a DTO from NewAutoProjectDto, new system environments
 * and a new license context into a GTKeyShotProject. Any exception is logged, and the list as
 * built so far is returned.
 */
using System;
using System.Collections.Generic;
using Database.Model.System;
using Database.Model.Templates;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using NLog;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.DB.DTO;
using Shared.Messages.Impl;
using AutoProjectApp.DApp;

namespace GARDENOR.Core.DApp.KeyShot.Builder
{   [GTProjectBuilder]
    internal class GTKeyShotProjectBuilder : GTAutoProjectBuilder<GTAutoProjectLicenseContext, GTCreoProjectDto>
    {   private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        public GTKeyShotProjectBuilder() : base(new GTAutoProjectLicenseContext())
        {
        }
        
        protected override List<IGTGenericProject> DoCreateAutoProject()
        {

            List<IGTGenericProject> projects = new List<IGTGenericProject>();
            try
            {
                // The cast throws if the registry returns another definition type; the catch below
                // then leaves the list empty.
                GTGenericKeyShotAppDefinition def =
                    (GTGenericKeyShotAppDefinition)
                    GTAppDefinitionRegistry.GetRegistry().GetHighestByNameAndRelease(typeof(GTGenericKeyShotAppDefinition), "KeyShot");

                if (def != null)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, "KeyShot", null));
                    // StandardSystemEnvs comes from a newly constructed GTTblSystemEnv.
                    IGTAutoProjectSystemEnvs systemEnvs = new GTAutoProjectSysEnv()
                    {
                        StandardSystemEnvs = new GTTblSystemEnv().AsInterface(),
                        
                    };
                    GTKeyShotProject prj = new GTKeyShotProject(new GTKeyShotApp(def), NewAutoProjectDto(def), systemEnvs, new GTAutoProjectLicenseContext());
                    projects.Add(prj);
                }  
            }
            catch (Exception ex)
            {
                // The message goes to the error log, and the full exception goes only to the debug
                // log.
                Logger.Error(ex.Message);
                Logger.Debug(ex);
            }

            return projects;
        }

        /// <summary>
        /// Creating a project from an existing DTO yields null here.
        /// </summary>
        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            return null;
        }

    }
}
