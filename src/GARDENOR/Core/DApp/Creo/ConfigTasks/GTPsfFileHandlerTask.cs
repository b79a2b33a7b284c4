using System;
using System.IO;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;
using NLog;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
  /// <summary>
  /// Writes the gardenor.psf start key to temp or the execution folder, and falls back to the
  /// per-user VirtualStore when that write throws.
  /// </summary>
  internal class GTPsfFileHandlerTask : GTGenericCreoTask
  {
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());


    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      prj.SendProgressDetail("Copy startkey");

      Logger.Info("{0}", new string('-', 68));
      Logger.Info("Copy startkey");

      // Any exception in this block, including one from the version check, sends control to the
      // VirtualStore fallback.
      try
      {
        var comparableVersion = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
        bool useTemp = prj.Prj.SutSyncProekeys == GTYesNo.Yes && !(app.AppDefinition.GetComparableVersion() < comparableVersion);

        var executionDir = useTemp ? Path.GetTempPath() : app.AppDefinition.GetExecutionDir();
        var gardenorPsf = GTFileUtil.PathCombine(executionDir, "gardenor.psf");
        WritePsfFile(app, gardenorPsf);


      }
      catch
      {
        try
        {
          // Substring(3) drops a drive prefix such as "C:\", so "C:\Program Files\X" maps to
          // "%LOCALAPPDATA%\VirtualStore\Program Files\X". The execution folder is used here even
          // when the first attempt targeted temp.
          var appPath = GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                               "VirtualStore", app.AppDefinition.GetExecutionDir().Substring(3));

          if (!appPath.DirectoryExists())
          {
            System.IO.Directory.CreateDirectory(appPath);
          }

          var gardenorPsf = GTFileUtil.PathCombine(appPath, "gardenor.psf");
          WritePsfFile(app, gardenorPsf);
        }
        catch (Exception exception)
        {
          // A second failure is only logged, and the task goes on to the finally block.
          Logger.Error(exception);
        }

      }
      finally
      {
        Logger.Info("");
        Logger.Info("Finished copy startkey");
      }
    }

    public override void OnValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      var logStringBuilder = new GTLogStringBuilder();
      logStringBuilder.AppendLine("**********");

      try
      {
        // Same rule as in OnDo, so the folder checked is the one OnDo tries first.
        var comparableVersion = new GTCreoNewStrategy().ConvertToComparableVersion("10.0.2.0");
        bool useTemp = prj.Prj.SutSyncProekeys == GTYesNo.Yes && !(app.AppDefinition.GetComparableVersion() < comparableVersion);


        var path = useTemp ? Path.GetTempPath() : app.AppDefinition.GetExecutionDir();
        logStringBuilder.AppendLine("\tChecking write access "+ path);
        if (! GTFileUtil.HasWriteAccessToFolder(path, logStringBuilder))
        {
          logStringBuilder.AppendLine("\tWarn: Can not write gardenor.psf to " + path + ". Using VirtualStore instead.");
        }
        logStringBuilder.AppendLine("\tUser has write access");
        logStringBuilder.AppendLine("\tFinished checking write access");
        logStringBuilder.AppendLine("**********");
      }
      finally
      {
        // Runs in finally so the collected lines reach the project log even when a step throws;
        // with no catch, the exception still propagates.
        GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, logStringBuilder);
      }
    }

    
    private static void WritePsfFile(GTCreoApp app, string gardenorPsf)
    {
      Logger.Info("Writing psf file to {0}", gardenorPsf);
      app.AppDefinition.WritePsfKey(app, gardenorPsf);
    }
  }
}
