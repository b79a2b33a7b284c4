/*
 * Collects every gt_*.ui file from a fixed list of Creo configuration folders and hands the list
 * to Creo. OnDo joins the full paths with semicolons into the GT_UI_FILES environment setting, and
 * GetConfigs returns the same paths as one list. Both call SearchAllFiles, which walks the
 * standard, unit, project, current-user, user-data and optional user config folders in turn, each
 * through SearchFolder.
 */
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using Database.Model.Templates.System;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
    internal class GTCreoDynamicUiTask : GTGenericCreoTask
    {
        /// <summary>
        /// Subfolder searched in addition to the standard, unit, project and current-user folders.
        /// </summary>
        private const string Searchmode = "PDM";
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());


        public List<List<string>> GetConfigs(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
        {
            // A single inner list holding every found path in search order.
            var configPaths = new List<List<string>>(1);
            var fileInfos = new List<FileInfo>();
            SearchAllFiles(prj, fileInfos);

            var files = new List<string>(fileInfos.Count);
            files.AddRange(fileInfos.Select(fileInfo => fileInfo.FullName));
            configPaths.Add(files);

            return configPaths;
        }

        /// <summary>
        ///     Implementation of the Gss task, that is run before a project is executed.
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="app"></param>
        public override void OnDo(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app)
        {
            var result = string.Empty;
            var fileInfos = new List<FileInfo>();
            SearchAllFiles(prj, fileInfos);
            // Example: found paths A and B build "A;B;", which is trimmed to "A;B"; with no files
            // found the setting is left untouched.
            result = fileInfos.Aggregate(result,
                (current, fileInfo) => current + fileInfo.FullName + ";");
            Logger.Debug("Set GT_UI_FILES " + result.TrimEnd(';'));
            if (!result.IsEmpty())
            {
                app.SetEnvSetting("GT_UI_FILES", result.TrimEnd(';'));
            }
        }

        private void SearchAllFiles(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, List<FileInfo> files)
        {
            SearchFolder(new DirectoryInfo(GTAppUtil.GetStandardFolder("parametric")), files);
            SearchFolder(new DirectoryInfo(GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("parametric"), Searchmode)), files);
            // Unit folders are read last to first; a failure while listing them is logged at debug
            // level and the remaining folders are still searched.
            if (Globals.UseUnits())
            {
                try
                {
                    foreach (var unitFolder in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
                    {
                        SearchFolder(new DirectoryInfo(unitFolder), files);
                        SearchFolder(new DirectoryInfo(GTFileUtil.PathCombine(unitFolder, Searchmode)), files);
                    }
                }
                catch (Exception e)
                {
                    Logger.Debug(e);
                }
            }

            SearchFolder(new DirectoryInfo(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric")),
                files);
            SearchFolder(
                new DirectoryInfo(GTFileUtil.PathCombine(
                    GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), Searchmode)), files);
            SearchFolder(new DirectoryInfo(GTAppUtil.GetCurrentUserFolder("parametric")), files);
            SearchFolder(new DirectoryInfo(GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("parametric"), Searchmode)), files);
            SearchFolder(new DirectoryInfo(GTAppUtil.GetUserData()), files);
            // The user config folder is searched only when it is set.
            if (prj.SysEnv.UserConfigDir.IsEmpty())
            {
                return;
            }

            SearchFolder(new DirectoryInfo(prj.SysEnv.UserConfigDir), files);
        }

        /// <summary>
        /// Missing folders are skipped, only the folder's top level is searched and duplicates are
        /// not removed, so a folder reached twice adds its files twice.
        /// </summary>
        private static void SearchFolder(DirectoryInfo dirInfo, List<FileInfo> fileInfos)
        {
            if (!GTFileUtil.DirectoryExists(dirInfo.FullName))
            {
                return;
            }

            var dynamicUiFiles = dirInfo.GetFiles("gt_*.ui");
            foreach (var fileInfo in dynamicUiFiles)
            {
                Logger.Info("Found ui file " + fileInfo.FullName + " in " + dirInfo.Name);
            }

            fileInfos.AddRange(dynamicUiFiles);
        }
    }
}
