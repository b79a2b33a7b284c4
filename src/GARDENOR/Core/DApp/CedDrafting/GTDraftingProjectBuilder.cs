/*
 * Creates one auto project for each drafting definition class that has a registered installation.
 * For each class it asks the registry for the highest matching definition and shows a progress
 * message. It then builds the project with a new app, DTO, system environment and license context.
 */
using System;
using System.Collections.Generic;

using GARDENOR.Shared.DApp.CedDrafting;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;

using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

using Database.Model.System;
using Database.Model.Templates.System;

using NLog;

namespace GARDENOR.Core.DApp.CedDrafting
{
    [GTProjectBuilder]
    class GTDraftingProjectBuilder : GTAutoProjectBuilder<AutoProjectApp.DApp.GTAutoProjectLicenseContext, GTCreoProjectDto>
    {
		private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        
        private readonly GTAppDefinitionRegistry _appRegistry = GTAppDefinitionRegistry.GetRegistry();

        public GTDraftingProjectBuilder()
            : base(new AutoProjectApp.DApp.GTAutoProjectLicenseContext())
        {
        }

        /// <summary>
        /// A failure for one class is logged, with the message at error and the details at debug,
        /// and that class is skipped so the rest are still built. With no installations the list
        /// comes back empty.
        /// </summary>
        protected override List<IGTGenericProject> DoCreateAutoProject()
        {
            var autoProjects = new List<IGTGenericProject>();
            var draftingAppClasses = GTClassUtil.GetClassesOfType(typeof(GTAbstractDraftingAppDefinition));
            foreach (var appClass in draftingAppClasses)
            {
                try
                {
                    var appDef = (GTAbstractDraftingAppDefinition)_appRegistry.GetHighestByNameAndRelease(appClass, "Creo Elements/Direct Drafting");
                    // No installation is registered for this class, so no project is created.
                    if (appDef == null)
                        continue;

                    GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, "Creo Elements/Direct Drafting"));

                    var autoProjectStdSystemEnvs = new GTAutoProjectSysEnv
                    {
                        StandardSystemEnvs = new GTTblSystemEnv().AsInterface()
                    };
                    var prj = new GTDraftingProject(new GTDraftingApp(appDef), NewAutoProjectDto(appDef), autoProjectStdSystemEnvs, new AutoProjectApp.DApp.GTAutoProjectLicenseContext());
                    autoProjects.Add(prj);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Debug(ex);
                }
            }
            return autoProjects;
        }

        /// <summary>
        /// Always returns null, so no project is built from a given record.
        /// </summary>
        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            return null;
        }
	}
}
