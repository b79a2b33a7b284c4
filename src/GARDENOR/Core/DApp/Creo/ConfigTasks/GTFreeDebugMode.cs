/*
 * Builds a logger.cfg.debug file for Creo, but only while the application status contains
 * CreoDebug; without that status both hooks return at once. OnBeforeDo collects the excluded
 * files, then OnDo deletes any earlier target, searches the project's parametric folder for config
 * files, writes them through the base appender and appends a log directory line.
 */
using System;
using System.IO;
using System.Linq;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.ConfigTasks;
using GARDENOR.Shared.DB.DTO;
using Shared.AppStatus;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
  class GTFreeDebugMode : GTAbstractConfigAppender
  {
    /// <summary>
    /// The leading newline keeps the appended setting on its own line after the written content.
    /// </summary>
    private const string Analysef = "\nlog_dir_path %HOME%\\ANALYSEWF";


		public GTFreeDebugMode() : base(SearchFunction, SearchTagFunction)
    {
    }

    public override void OnBeforeDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
                                    GTCreoApp app)
    {
      if (!AppContext.AppStatus.Contains(GTAppStates.CreoDebug))
      {
        return;
      }

      SearchExcludeFiles(prj);
    }

    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      if (!AppContext.AppStatus.Contains(GTAppStates.CreoDebug))
      {
        return;
      }

      // The target lies in the temp folder, or in the user home when that is null, after the app
      // resolves any settings in the path.
      TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(GTAppUtil.GetTempFolder()??GTAppUtil.GetUserHome(), "logger.cfg.debug"));

      if (File.Exists(this.TargetConfigFile))
      {
        File.Delete(this.TargetConfigFile);
      }
      
      Logger.Info("{0}", new string('-', 68));
      Logger.Info("Start creating logger.cfg.debug");
      var pfolder = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
      SearchConfigFiles((GTCreoProject) prj, pfolder);

      prj.SendProgressDetail("Creating logger.cfg.debug");
      WriteConfigFile(prj, app,false);

      File.AppendAllText(TargetConfigFile, Analysef);

      Logger.Info("Finished creating logger.cfg.debug");
      Logger.Info("");
    }

    public override void OnValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
    }


    /// <summary>
    /// Matches on the part after the last backslash. "C:\cfg\Logger.cfg.debug" passes because the
    /// prefix test ignores case, but "logger.cfg.DEBUG" fails because the suffix test does not.
    /// With no backslash, LastIndexOf gives -1 and the whole string is tested.
    /// </summary>
    private static bool SearchFunction(string x, GTTagList tagList)
    {
      return x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal)+1).StartsWith("logger.cfg", StringComparison.OrdinalIgnoreCase) && x.EndsWith(".debug");
    }

		private static bool SearchTagFunction(string x)
    {
      return x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + 1).StartsWith("logger.cfg", StringComparison.OrdinalIgnoreCase) && x.EndsWith(".debug");
    }
  }
}
