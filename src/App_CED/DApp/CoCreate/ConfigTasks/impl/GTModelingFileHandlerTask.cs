/*
 * Clears user configuration before a modeling run: a SolidPower folder, the *.lsp files in a
 * Default_Settings folder, and a semicolon-separated list of further files or folders, each gated
 * by a system setting. OnValidate has to run before OnBeforeDo, because it resolves every path
 * from the user directory into fields and checks write access, throwing GTValidationException with
 * code ERR-4 on the first item it cannot write. OnBeforeDo then reads those same fields and
 * deletes what exists, logging each deletion or skip. OnDo only writes a separator and a progress
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Shared;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.Model;
using Shared.Enums.SUT;
using Shared.Extensions;
using GARDENOR.Shared.Logging;
using GARDENOR.Shared.Util;
using NLog;
using GARDENOR.Shared.DApp;
using Shared.Util;
using Shared.DApp;
using Shared.DB.Model;
using Shared.DApp.Generic;

namespace App_CED.DApp.CoCreate.ConfigTasks.impl
{
    internal class GTModelingFileHandlerTask : GTGenericModelingTask
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(GARDENOR.App).ToString());

        private const string _Err4 = "ERR-4";
        private const string DeletingFileLog = "Deleting {0}";
        private const string DeletingFileSkippedLog = "Skip deleting {0}";

        /// <summary>
        /// Filled by OnValidate; until then the two folder paths are null and _otherPaths is empty,
        /// so OnBeforeDo would find nothing to delete.
        /// </summary>
        private string _defaultSettings;
        private string _solidPowerDir;
        private List<string> _otherPaths = new();


        /// <summary>
        /// Cached system settings; OnValidate always overwrites it from the project, while
        /// OnBeforeDo takes it from the project only when it is still null.
        /// </summary>
        private IGTCedSystemEnvs _sysEnv;

        public override void OnBeforeDo(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            #region Attributes

            if (_sysEnv == null)
            {
                _sysEnv = prj.SysEnv;
            }


            #endregion

            // The folder is emptied by deleting it whole and then recreating it if it is gone, so
            // the SolidPower directory exists again once this step ends.
            if (_sysEnv.DelSolidPowerDir == GTYesNo.Yes && Directory.Exists(_solidPowerDir))
            {
                Logger.Info(DeletingFileLog, _solidPowerDir);
                GTFileUtil.DeleteFolder(_solidPowerDir);
                if (!Directory.Exists(_solidPowerDir))
                    Directory.CreateDirectory(_solidPowerDir);
            }
            else Logger.Info(DeletingFileSkippedLog, _solidPowerDir);

            if (_sysEnv.DelDefaultSettings == GTYesNo.Yes && Directory.Exists(_defaultSettings))
            {
                // Only top-level *.lsp files are removed; subfolders and other files in
                // Default_Settings stay.
                var lspFiles = Directory.GetFiles(_defaultSettings, @"*.lsp");
                if (lspFiles.Length == 0)
                    Logger.Info(@"Skip deleting {0} (*.lsp files)", _defaultSettings);
                foreach (var file in lspFiles)
                {
                    Logger.Info(DeletingFileLog, file);
                    GTFileUtil.Delete(file);
                }
            }
            else Logger.Info(@"Skip deleting {0} (*.lsp files)", _defaultSettings);

            // Each entry may name either a folder, removed with DeleteFolder, or a single file;
            // entries that exist as neither are only logged as skipped.
            if (!_sysEnv.DelFiles.IsEmpty())
            {
                foreach (var path in _otherPaths)
                {
                    if (Directory.Exists(path))
                    {
                        Logger.Info(DeletingFileLog, path);
                        GTFileUtil.DeleteFolder(path);
                    }
                    else if (File.Exists(path))
                    {
                        Logger.Info(DeletingFileLog, path);
                        GTFileUtil.Delete(path);
                    }
                    else Logger.Info(DeletingFileSkippedLog, path);
                }
            }
            else Logger.Info(DeletingFileSkippedLog, @"other files/folders");
        }


        public override void OnDo(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            try
            {
                // Writes a separator of 68 dashes; any exception in this block is logged, not
                // rethrown.
                Logger.Info("{0}", new string('-', 68));
                prj.SendProgressDetail($"Delete User configs");

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                Logger.Info("");
                
            }

        }

        public override void OnValidate(IGTBasicProject<GTTblCedProjectDTO, IGTCedSystemEnvs, GTCedLicenseContext> prj, GTModelingApp app)
        {
            var logStringBuilder = new GTLogStringBuilder();

            logStringBuilder.AppendLine("**********");
            logStringBuilder.AppendLine("\tStart calculate ced files");

            try
            {
                _sysEnv = prj.SysEnv;

                // The project's own UserDir wins; the system-wide UserDir is used only when the
                // project's value is empty.
                var userDir = prj.Prj.UserDir.IsEmpty() ? prj.SysEnv.UserDir : prj.Prj.UserDir;


                _solidPowerDir = GTFileUtil.PathCombine(userDir, "SolidPower");
                _defaultSettings = GTFileUtil.PathCombine(userDir, "Default_Settings");
                // Example: DelFiles "a.ini;;cfg" gives the two entries a.ini and cfg, each
                // combined with the user directory, because empty entries between separators are
                // dropped.
                var paths = _sysEnv.DelFiles.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                _otherPaths = paths.Select(path =>
                    {
                        var resultPath = GTFileUtil.PathCombine(userDir,path);
                        return resultPath;
                    })
                    .ToList();


                // Write access is checked only when the folder is set to be deleted and exists; a
                // missing folder passes validation.
                if (_sysEnv.DelSolidPowerDir == GTYesNo.Yes && Directory.Exists(_solidPowerDir) && !_solidPowerDir.HasWriteAccessToFolder(logStringBuilder))
                    throw new GTValidationException(_Err4, $@"Insufficient rights for folder {_solidPowerDir}");
                logStringBuilder.AppendLine($"\t{_solidPowerDir} has rwx");

                if (_sysEnv.DelDefaultSettings == GTYesNo.Yes && Directory.Exists(_defaultSettings))
                    foreach (var file in Directory.GetFiles(_defaultSettings, @"*.lsp"))
                    {
                        if (!GTFileUtil.HasWriteAccessToFile(file, logStringBuilder))
                            throw new GTValidationException(_Err4, $@"Insufficient rights for file {file}");
                        logStringBuilder.AppendLine($"\t{file} has rwx");
                    }

                if (!_sysEnv.DelFiles.IsEmpty())
                    foreach (var path in _otherPaths)
                    {
                        // Paths that exist neither as folder nor as file are not checked, so an
                        // absent entry never fails validation.
                        if ((Directory.Exists(path) || File.Exists(path)) && !GTFileUtil.HasWriteAccessToFile(path, logStringBuilder))
                                throw new GTValidationException(_Err4, $@"Insufficient rights for file {path}");

                        logStringBuilder.AppendLine($"\t{path} has rwx");
                    }

                logStringBuilder.AppendLine("\tFinished calculate ced files");
                logStringBuilder.AppendLine("**********");
            }
            finally
            {
                // Runs even when a check throws, so the project log still records the items that
                // passed before the failure.
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.Id, GTProjectType.Modeling, logStringBuilder);
            }
        }
    }
}
