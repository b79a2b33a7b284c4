/*
 * Builds one Geomagic Design X project for each non-null registered definition named
 * "GeomagicDesignX", sending a progress dialog message for each. Each project gets a new app
 * wrapping the definition, a DTO from NewAutoProjectDto, a system-env holder with a fresh standard
 * table, and a new license context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoProjectApp.DApp;

using NLog;

using GARDENOR.Shared.DApp.GeomagicDesignX;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Messages;

using Shared;
using Shared.Const;
using Shared.DApp.Generic;
using Shared.DApp.Generic.Interfaces;
using Shared.DB.Model;
using Shared.Messages;
using Shared.Messages.Impl;

using Database.Model.Templates.System;


using Database.Model.System;

namespace GARDENOR.Core.DApp.GeomagicDesignX.Builder
{
  [GTProjectBuilder]
  class GTGeomagicDesignXProjectBuilder : GARDENOR.Shared.DApp.Generic.GTAutoProjectBuilder<AutoProjectApp.DApp.GTAutoProjectLicenseContext, GTCreoProjectDto>
  {
    public GTGeomagicDesignXProjectBuilder() : base(new AutoProjectApp.DApp.GTAutoProjectLicenseContext()) { }

    /// <summary>
    /// Logs under the name of the App type, not this builder.
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());
    protected override List<IGTGenericProject> DoCreateAutoProject()
    {
      GTAppDefinitionRegistry gtAppDefinitionRegistry = GTAppDefinitionRegistry.GetRegistry();
      List<IGTGenericProject> realProjects = new();

      // Any exception, including a definition that is not a GTGeomagicDesignXAppDefinition failing
      // the cast, ends the loop; it is logged and the projects built before it are still returned.
      try
      {
        foreach (var def in gtAppDefinitionRegistry.GetAllByName("GeomagicDesignX").Where(def => def != null))
        {
          GTMessenger.Send(new GTShowProgressDialogMessage(GTShowMessageConst.Project, "GeomagicDesignX", null));
                    IGTAutoProjectSystemEnvs tblSystemEnv = new GTAutoProjectSysEnv()
                    {
                        StandardSystemEnvs = new GTTblSystemEnv().AsInterface()
                    };
                    var glProject = new GTGeomagicDesignXProject(
              new GTGeomagicDesignXApp((GTGeomagicDesignXAppDefinition)def),
              NewAutoProjectDto(def), tblSystemEnv,  new AutoProjectApp.DApp.GTAutoProjectLicenseContext());

          realProjects.Add(glProject);
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex.Message);
        Logger.Debug(ex);
      }
      return realProjects;

    }
    public override IGTGenericProject DoCreateOne(GTCreoProjectDto prj)
    {
      return null;
    }

  }
}
