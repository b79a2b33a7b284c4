/*
 * Builds at most one Schematics auto project. It looks up the highest registered Schematics
 * definition, shows a progress dialog, and then wraps the definition in a new app and project with
 * fresh system environments and a new license context. A missing definition, or any exception
 * along the way, leaves the returned list empty. DoCreateOne builds nothing.
 */
namespace GARDENOR.Core.DApp.Schematics.Builder;

#nullable enable

using System;
using System.Collections.Generic;

using Shared.DApp.Generic;
using global::Shared.DApp.Generic;
using global::Shared.DApp.Generic.Interfaces;
using Shared;
using global::Shared.Const;
using global::Shared.Messages.Impl;
using Shared.Messages;
using Shared.DB.DTO;
using global::Shared.License;
using global::Shared.DB.Model;
using Database.Model.Templates.System;
using Database.Model.System;

using Logger = NLog.Logger;
using LogManager = NLog.LogManager;
using AutoProjectApp.DApp;

[GTProjectBuilder]
internal class GTSchematicsProjectBuilder : GTAutoProjectBuilder<GTAutoProjectLicenseContext, GTCreoProjectDto>
{

    #region Private fields

    /// <summary>
    /// The logger is named after the App type rather than this builder.
    /// </summary>
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

    #endregion Private fields


    #region Public constructors

    public GTSchematicsProjectBuilder() : base(new GTAutoProjectLicenseContext())
    {
    }


    #endregion Public constructors

    #region Protected methods

    protected override List<IGTGenericProject> DoCreateAutoProject()
    {
        var list = new List<IGTGenericProject>();
        try
        {
            // If the registry returns a definition of another type, this cast throws, and the
            // catch below logs the error.
            var def = (GTSchematicsAppDefinition?)GTAppDefinitionRegistry.GetRegistry().GetHighestByNameAndRelease(typeof(GTSchematicsAppDefinition), "Schematics");
            if (def is null)
            {
                // When no definition is registered, no progress dialog is shown.
                return list;
            }

            // The progress message is sent before the project is built, so it is shown even if
            // construction later fails.
            GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, "Schematics"));

            IGTAutoProjectSystemEnvs sysEnv = new GTAutoProjectSysEnv();

            // The standard environments come from a new GTTblSystemEnv, exposed through
            // AsInterface.
            sysEnv.StandardSystemEnvs = new GTTblSystemEnv().AsInterface();

            var app = new GTSchematicsApp(def);

            // The project gets its own new license context, separate from the one passed to the
            // builder's base.
            var prj = new GTSchematicsProject(app, NewAutoProjectDto(def), sysEnv, new GTAutoProjectLicenseContext());
            // Adding the project is the last step, so an exception before it returns an empty
            // list.
            list.Add(prj);
        }
        catch (Exception e)
        {
            Logger.Error(e.Message);
            Logger.Debug(e);
        }

        return list;
    }
    #endregion Protected methods

    #region Public methods

    public override IGTGenericProject? DoCreateOne(GTCreoProjectDto prj)
    {
        // This returns null for every record, so this builder can't rebuild a project from a
        // stored record.
        return null;
    }

    #endregion Public methods

}
