/*
 * Builds at most one MathCad project, from the highest registered MathCad definition. When such a
 * definition exists, a progress dialog message is sent. A fresh system environment and license
 * context are then wrapped with a new app and DTO into a GTMathCadProject. Any exception is logged
 * and leaves the list empty. Creation from an existing DTO returns null.
 */
using NLog;
using GARDENOR.Core.DApp.KeyVR;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.MathCad.UI;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;
using Database.Model.System;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.Messages.Impl;
using System;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.MathCad.Builder
{
    [GTProjectBuilder]
    class GTMathCadProjectBuilder : GTAutoProjectBuilder<AutoProjectApp.DApp.GTAutoProjectLicenseContext, GTCreoProjectDto>
    {
        private static Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        public GTMathCadProjectBuilder() : base(new AutoProjectApp.DApp.GTAutoProjectLicenseContext()) { }

        protected override List<IGTGenericProject> DoCreateAutoProject()
        {

            var list = new List<IGTGenericProject>();
            try
            {
                // The cast sits inside the try, so a registry entry of another type ends as a
                // logged error and an empty list.
                var appDef = (GTMathCadAppDefinition)GTAppDefinitionRegistry.GetRegistry().GetHighestByNameAndRelease(typeof(GTMathCadAppDefinition), "MathCad");
                // With no MathCad definition registered, no dialog is shown and the caller gets an
                // empty list.
                if (appDef != null)
                {
                    GTMessenger.Send(new GTShowProgressDialogMessage(global::Shared.Const.GTShowMessageConst.Project, "MathCad"));
                    var systemEnv = new Database.Model.Templates.System.GTAutoProjectSysEnv();
                    // A new, empty system-env record is wrapped as the standard environments, so
                    // no stored values are loaded here.
                    systemEnv.StandardSystemEnvs = new global::Shared.DB.Model.GTTblSystemEnv().AsInterface();
                    var prj = new GTMathCadProject(new GTMathCadApp(appDef), NewAutoProjectDto(appDef), systemEnv, new AutoProjectApp.DApp.GTAutoProjectLicenseContext());
                    list.Add(prj);
                }
            }
            catch (Exception e)
            {
                // The message goes to the error level and the full exception, with its stack, to
                // debug.
                Logger.Error(e.Message);
                Logger.Debug(e);
            }
            return list;
        }

        public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
        {
            return null;
        }
    }
}
