/*
 * Wraps a Creo View installation definition as a launchable app. The constructor gives it a fresh
 * view-model handler, and the execution folder and file come from the definition. Each lifecycle
 * hook passes the project and this app to the matching step of the Creo View process, so the
 * per-step logic lives there. OnValidate, OnBeforeStart, OnStart and OnAfterStart map one-to-one
 * onto the process's OnValidate, OnBeforeDo, OnDo and OnAfterDo.
 */
using NLog;

using GARDENOR.Core.DApp.CreoView.ConfigTasks;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DB.DTO;

using Shared;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;

using Database.Model.Templates.System;
using AutoProjectApp.DApp;
using GARDENOR.Shared.DApp.Generic.App;
using GARDENOR.Shared.DApp.CreoView.UI;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.CreoView
{
  public class GTCreoViewApp: GTAbstractDApp<
      GTCreoViewApp,
      GTCreoViewAppDefinition,
      GTCreoViewProcess,
      Shared.DB.DTO.GTCreoProjectDto,
      IGTAutoProjectSystemEnvs,
      GTCreoViewViewModelHandler,
              AutoProjectApp.DApp.GTAutoProjectLicenseContext>
  {
    /// <summary>
    /// Starts as null although declared non-nullable, and only code in this assembly can set it, so
    /// it has to be assigned before anything reads it.
    /// </summary>
    public string WorkingDir { get; internal set; } = null!;

    public GTCreoViewApp(GTCreoViewAppDefinition appDefinition)
        : base(appDefinition) {
            this.ViewModelHandler = new GTCreoViewViewModelHandler();
    }

    /// <summary>
    /// Resolves to the bin folder below the definition's InstallPath.
    /// </summary>
    public override string GetExecutionDir()
    {
      return AppDefinition.GetExecutionDir();
    }

    /// <summary>
    /// Full path of pview.exe inside that bin folder.
    /// </summary>
    public override string GetExecutionFile()
    {
      return AppDefinition.GetExecFile();
    }

    public override void OnAfterStart(IGTProject<Shared.DB.DTO.GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
      Process.OnAfterDo(prj, this);
    }
    public override void OnBeforeStart(IGTProject<Shared.DB.DTO.GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
      Process.OnBeforeDo(prj, this);
    }

    public override void OnStart(IGTProject<Shared.DB.DTO.GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
      Process.OnDo(prj, this);

    }

    public override void OnValidate(IGTProject<Shared.DB.DTO.GTCreoProjectDto, IGTAutoProjectSystemEnvs, GTCreoViewViewModelHandler, AutoProjectApp.DApp.GTAutoProjectLicenseContext> prj)
    {
      Process.OnValidate(prj, this);
    }
    }
}
