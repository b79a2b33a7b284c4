/*
 * Prepares the Creo file environment before a start. OnValidate syncs .psf key files and their
 * .bat launchers, works out where config.pro, config.sup and mapkeys.pro live (home, start, text
 * and alternate directories), and checks write access on each one flagged for deletion. OnBeforeDo
 * then deletes the flagged files; in GUI mode, a failed delete asks the user whether to abort the
 * start. The path fields are shared state filled by OnValidate, so it must run before OnBeforeDo.
 * Until then the fields are null, File.Exists returns false for them, and every deletion is
 * skipped. OnDo only logs and reports progress.
 */
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Database.Model.Templates;
using Database.Model.Templates.System;
using Shared;
using Shared.AppStatus;
using GARDENOR.Shared.Logging;
using Shared.Messages;
using NLog;
using PostSharp.Patterns.Diagnostics;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
    internal class GTCreoFileHandlerTask : GTGenericCreoTask
    {
        private const string Err4 = "ERR-4";
        private const string DeletingFileLog = "Deleting {0}";
        private const string DeletingFileSkippedLog = "Skip deleting {0}";
        private const string ErrAskUser = "Creo_Error_Ask_User";
        private const string StartAboarted = "Creo start aboarted by user.";
        private const string NotDeleted = "{0} could not be deleted";

        /// <summary>
        /// Computed once per process from the user's home directory, so it is shared by every
        /// instance of the task.
        /// </summary>
        private static readonly string UserHomeCpro = GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), "config.pro");
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
        /// <summary>
        /// Filled in OnValidate. The three alternate-path fields are assigned only when
        /// SysEnv.AltPath is non-empty; otherwise they stay null or keep what an earlier OnValidate
        /// on this instance stored.
        /// </summary>
        private string _altPathCpro;
        private string _altPathCsup;
        private string _altPathMapkeyFile;
        private string _startDirCpro;

        /// <summary>
        /// Delete flags read by the validate and delete steps. OnValidate always replaces it;
        /// OnBeforeDo sets it only if it is still null.
        /// </summary>
        private IGTCreoSystemEnvs _sysEnv;
        private string _txtDirCpro;
        private string _txtDirCsup;
        private string _txtMapkeyFile;
        private string _userMapkeyFile;

        /// <summary>
        /// Deletion order is config.pro files, then config.sup files, then mapkeys.pro files (only
        /// for newer versions). Each failed delete can raise its own prompt.
        /// </summary>
        public override void OnBeforeDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
        {
            // Falls back to the project's environment only when OnValidate has not run on this
            // instance.
            if (_sysEnv == null)
            {
                _sysEnv = prj.SysEnv;
            }

            DeleteConfigPro(app);

            if (_sysEnv.DelConfigSupInText == GTYesNo.Yes && File.Exists(_txtDirCsup))
            {
                Logger.Info(DeletingFileLog, _txtDirCsup);
                // GTFileUtil.Delete reports failure through its return value. The prompt is sent
                // only in GUI mode; otherwise the failure is not reported here and the start
                // continues. The answer comes back through the SetStartAborted callback instead of
                // stopping this method.
                if (!GTFileUtil.Delete(_txtDirCsup, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_TxTConfigSup",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret => SetStartAborted(ret, app, _txtDirCsup),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                // Also reached when the flag is set but the file does not exist, so "Skip
                // deleting" does not mean the flag was off.
                Logger.Info(DeletingFileSkippedLog, _txtDirCsup);
            }

            if (_sysEnv.DelConfigSupInAltPath == GTYesNo.Yes && File.Exists(_altPathCsup))
            {
                Logger.Info(DeletingFileLog, _altPathCsup);
                if (!GTFileUtil.Delete(_altPathCsup, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_AltConfigSup",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret => SetStartAborted(ret, app, _altPathCsup),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _altPathCsup);
            }

            if (app.AppDefinition.IsHigherThan("11.0.0.0"))
            {
                DeleteMapkeyFiles(app);
            }
        }

        /// <summary>
        /// Any exception from the progress report is logged and swallowed, so OnDo never fails the
        /// task. The finally block writes a blank line after the 68-dash separator.
        /// </summary>
        public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
        {
            try
            {
                Logger.Info("{0}", new string('-', 68));
                prj.SendProgressDetail("Copy config");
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

        [Log]
        public override void OnValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
        {
            // Messages are collected here and handed to the project logger in the finally block,
            // so they are recorded even when a validation exception ends the method early.
            GTLogStringBuilder logMessages = new GTLogStringBuilder();
            logMessages.AppendLine("**********");
            logMessages.AppendLine("\tStart calculate creo files");
            try
            {
                // Key sync runs before any path is computed and does not depend on the path
                // fields.
                CopyKey(prj, app, logMessages);

                _sysEnv = prj.SysEnv;

                _txtDirCpro = GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "config.pro");
                _txtDirCsup = GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "config.sup");


                var  d = prj.Prj.TxtProeUserDir;
                // Start directory is the project's user directory, or the process's current
                // directory when that is empty. ResolveSetting is applied afterward, so
                // placeholders in either source get expanded.
                _startDirCpro = d.IsEmpty() ? GTFileUtil.PathCombine(Environment.CurrentDirectory, "config.pro")
                    : GTFileUtil.PathCombine(d, "config.pro");
                _startDirCpro = app.ResolveSetting(_startDirCpro);

                if (!prj.SysEnv.AltPath.IsEmpty())
                {
                    _altPathCpro = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "config.pro"));
                    _altPathCsup = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "config.sup"));
                    _altPathMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "mapkeys.pro"));
                }
                _txtMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "mapkeys.pro"));
                // User-level mapkeys are looked for under PtcWfRoot in a ".Settings" subfolder.
                _userMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.Prj.PtcWfRoot, ".Settings", "mapkeys.pro"));

                // Access is checked only for files that are flagged for deletion and exist. The
                // first file without write access throws ERR-4, and the files after it are not
                // checked.
                if (_sysEnv.DelConfigProInHome == GTYesNo.Yes && File.Exists(UserHomeCpro) && !UserHomeCpro.HasWriteAccessToFile(logMessages))
                {
                    throw new GTValidationException(Err4, $"Insufficient rights for file {UserHomeCpro}");
                }

                // Written even when the check above was skipped because the flag was off or the
                // file was absent.
                logMessages.AppendLine($"\t{UserHomeCpro} has rwx");
                if (_sysEnv.DelConfigProInStart == GTYesNo.Yes && File.Exists(_startDirCpro) && !_startDirCpro.HasWriteAccessToFile(logMessages))
                {
                    throw new GTValidationException(Err4, $"Insufficient rights for file {_startDirCpro}");
                }

                logMessages.AppendLine($"\t{_startDirCpro} has rwx");
                if (_sysEnv.DelConfigProInText == GTYesNo.Yes && File.Exists(_txtDirCpro) && !_txtDirCpro.HasWriteAccessToFile(logMessages))
                {
                    throw new GTValidationException(Err4, $"Insufficient rights for file {_txtDirCpro}");
                }

                logMessages.AppendLine($"\t{_txtDirCpro} has rwx");
                // When no alternate path is configured, _altPathCpro is null, File.Exists is
                // false, and this check is skipped.
                if (_sysEnv.DelConfigProInAltPath == GTYesNo.Yes && File.Exists(_altPathCpro) && !_altPathCpro.HasWriteAccessToFile(logMessages))
                {
                    throw new GTValidationException(Err4, $"Insufficient rights for file {_altPathCpro}");
                }

                logMessages.AppendLine($"\t{_altPathCpro} has rwx");
                if (_sysEnv.DelConfigSupInAltPath == GTYesNo.Yes && File.Exists(_altPathCsup) && !_altPathCsup.HasWriteAccessToFile(logMessages))
                {
                    throw new GTValidationException(Err4, $"Insufficient rights for file {_altPathCsup}");
                }

                logMessages.AppendLine($"\t{_altPathCsup} has rwx");
                if (app.AppDefinition.IsHigherThan("11.0.0.0"))
                {
                    CheckMapkeyFilesAccess(logMessages);
                }

                logMessages.AppendLine("\tFinished calculate creo files");
                logMessages.AppendLine("**********");
            }
            finally
            {
                GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo,
                    logMessages);
            }
        }

        /// <summary>
        /// Same pattern as the config checks in OnValidate, applied to the three mapkeys.pro
        /// locations. It uses the same ERR-4 code.
        /// </summary>
        private void CheckMapkeyFilesAccess(GTLogStringBuilder logMessages)
        {
            if (_sysEnv.DelMapkeysProInHome == GTYesNo.Yes && File.Exists(_userMapkeyFile) && !_userMapkeyFile.HasWriteAccessToFile(logMessages))
            {
                throw new GTValidationException(Err4, $"Insufficient rights for file {_userMapkeyFile}");
            }

            logMessages.AppendLine($"\t{_userMapkeyFile} has rwx");
            if (_sysEnv.DelMapkeysProInText == GTYesNo.Yes && File.Exists(_txtMapkeyFile) && !_txtMapkeyFile.HasWriteAccessToFile(logMessages))
            {
                throw new GTValidationException(Err4, $"Insufficient rights for file {_txtMapkeyFile}");
            }

            logMessages.AppendLine($"\t{_txtMapkeyFile} has rwx");
            if (_sysEnv.DelMapkeysProInAltPath == GTYesNo.Yes && File.Exists(_altPathMapkeyFile) && !_altPathMapkeyFile.HasWriteAccessToFile(logMessages))
            {
                throw new GTValidationException(Err4, $"Insufficient rights for file {_altPathMapkeyFile}");
            }

            logMessages.AppendLine($"\t{_altPathMapkeyFile} has rwx");
        }

        /// <summary>
        /// Copies every .psf from each layer in order: standard, units (reversed), project, current
        /// user unit folder, then the user folder. Copies overwrite by file name, so later layers
        /// win. For example, a.psf present in both the standard and user folders ends up as the
        /// user's copy.
        /// </summary>
        private void CopyAllPsfKeys(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, GTLogStringBuilder logMessages)
        {
            logMessages.AppendLine("Sync all psf files");
            //1. Get all keys from global
            DoCopyAllPsfKeys(app, logMessages,SearchPsfKeys(GTAppUtil.GetStandardFolder("parametric")));

            if (Globals.UseUnits())
            {
                // Reversing the unit list changes which unit's copy is written last and therefore
                // kept.
                foreach (var unit in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
                {
                    DoCopyAllPsfKeys(app, logMessages,SearchPsfKeys(unit));
                }
            }

            //2. Get all keys projects
            DoCopyAllPsfKeys(app, logMessages, SearchPsfKeys(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric")));
            if (Globals.UseUnits())
            {
                DoCopyAllPsfKeys(app, logMessages, SearchPsfKeys(GTAppUtil.GetCurrentUserFolder("parametric")));
            }

            //3. Get all keys user
            DoCopyAllPsfKeys(app, logMessages, SearchPsfKeys(GTAppUtil.GetUserFolder(false)));
        }

        private void CopyKey(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, GTLogStringBuilder logMessages)
        {
            var strat = new GTCreoNewStrategy();
            var MINIMUM_VER_PSF_COPY_TEMP = strat.ConvertToComparableVersion("10.0.2.0");
            // CopyPsfAndCreateBat repeats this same threshold to decide where GetPsfFile places
            // the copies, so the folder checked here matches where files are written.
            var executionDir = app.AppDefinition.GetComparableVersion() >= MINIMUM_VER_PSF_COPY_TEMP ? Path.GetTempPath() : app.AppDefinition.GetExecutionDir();

            if (prj.Prj.SutSyncProekeys == GTYesNo.Yes && executionDir.HasWriteAccessToFolder())
            {
                logMessages.AppendLine("Sync psf files is enabled");
                if (prj.SysEnv.OnlyProjectKey == GTYesNo.Yes)
                {
                    // Assumes the project is a GTCreoProject; any other implementation makes this
                    // cast throw.
                    var creoProject = (GTCreoProject)prj;
                    // When the user must define a key but none is set, every key in PsfKeyList is
                    // synced instead of a single one.
                    if (creoProject.UserMustDefine && prj.Prj.TxtProeKey.IsEmpty())
                    {
                        foreach (var gtPsfKey in creoProject.PsfKeyList)
                        {
                            CopyProjectKeyOnly(gtPsfKey.PsfKey, prj.Prj.TxtApplprojectdir, app, logMessages);
                        }
                    }
                    else
                    {
                        CopyProjectKeyOnly(prj.Prj.TxtProeKey, prj.Prj.TxtApplprojectdir, app, logMessages);
                    }
                }
                else
                {
                    CopyAllPsfKeys(prj, app, logMessages);
                }
            }
            else
            {
                // The permission error is logged only when sync was requested. The "disabled" line
                // follows in both cases.
                if (prj.Prj.SutSyncProekeys == GTYesNo.Yes && !executionDir.HasWriteAccessToFolder())
                {
                    logMessages.AppendLine("Error: Missing Write Permission in " + executionDir);
                }
                logMessages.AppendLine("Sync psf files is disabled");
            }
        }

        /// <summary>
        /// Walks the same layer order as CopyAllPsfKeys, but only for one file name, so the last
        /// layer containing that name supplies the final copy. Only a null name stops early; layers
        /// lacking the file are skipped by DoCopyPsfKey.
        /// </summary>
        private void CopyProjectKeyOnly(string psf, string applDir, GTCreoApp app, GTLogStringBuilder logMessages)
        {
            if (psf == null)
            {
                logMessages.AppendLine("No PSF found.");
                return;
            }
           
            logMessages.AppendLine("Sync only " + psf);
            var psfStandardFolder = GTAppUtil.GetStandardFolder("parametric");
            var standardFile = GTFileUtil.PathCombine(psfStandardFolder, psf);
            var projectpath = GTAppUtil.GetProjectFolder(applDir, "parametric");
            var psfProjectPath = GTFileUtil.PathCombine(projectpath, psf);

            DoCopyPsfKey(app, logMessages, psf, standardFile);
            if (Globals.UseUnits())
            {
                foreach (var unit in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
                {
                    DoCopyPsfKey(app, logMessages, psf, GTFileUtil.PathCombine(unit, psf));
                }
            }
            DoCopyPsfKey(app, logMessages, psf, psfProjectPath);
            if (Globals.UseUnits())
            {
                DoCopyPsfKey(app, logMessages, psf, GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("parametric"), psf));
            }
            DoCopyPsfKey(app, logMessages, psf, GTFileUtil.PathCombine(GTAppUtil.GetUserFolder(false), psf));
        }

        private static void CopyPsfAndCreateBat(GTCreoApp app, string file, string psfFile)
        {
            var strat = new GTCreoNewStrategy();
            var MINIMUM_VER_PSF_COPY_TEMP = strat.ConvertToComparableVersion("10.0.2.0");
            var useTempLocation = app.AppDefinition.GetComparableVersion() >= MINIMUM_VER_PSF_COPY_TEMP;
            var destFileName = app.AppDefinition.GetPsfFile(psfFile, useTempLocation);
            TryCopyFile(app, file, psfFile, destFileName,useTempLocation);
        }

        /// <summary>
        /// Handles config.pro in home, start, text and alternate directories with the same flag,
        /// exists, delete and prompt pattern as OnBeforeDo. Each location has its own message key.
        /// </summary>
        private void DeleteConfigPro(GTCreoApp app)
        {
            if (_sysEnv.DelConfigProInHome == GTYesNo.Yes && File.Exists(UserHomeCpro))
            {
                Logger.Info(DeletingFileLog, UserHomeCpro);
                if (!GTFileUtil.Delete(UserHomeCpro, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_UserConfigPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret => SetStartAborted(ret, app, UserHomeCpro),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, UserHomeCpro);
            }

            if (_sysEnv.DelConfigProInStart == GTYesNo.Yes && File.Exists(_startDirCpro))
            {
                Logger.Info(DeletingFileLog, _startDirCpro);
                if (!GTFileUtil.Delete(_startDirCpro, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_StartConfigPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret => SetStartAborted(ret, app, _startDirCpro),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _startDirCpro);
            }

            if (_sysEnv.DelConfigProInText == GTYesNo.Yes && File.Exists(_txtDirCpro))
            {
                Logger.Info(DeletingFileLog, _txtDirCpro);
                if (!GTFileUtil.Delete(_txtDirCpro, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_TxTConfigPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret =>
                            SetStartAborted(ret, app, _txtDirCpro), GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _txtDirCpro);
            }

            if (_sysEnv.DelConfigProInAltPath == GTYesNo.Yes && File.Exists(_altPathCpro))
            {
                Logger.Info(DeletingFileLog, _altPathCpro);
                if (!GTFileUtil.Delete(_altPathCpro, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {

                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser, 
                        "Creo_Error_Delete_AltConfigPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret =>
                            SetStartAborted(ret, app, _altPathCpro),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _altPathCpro);
            }
        }

        /// <summary>
        /// Handles mapkeys.pro in the user settings, text and alternate directories. It is called
        /// only for versions above 11.0.0.0.
        /// </summary>
        private void DeleteMapkeyFiles(GTCreoApp app)
        {
            if (_sysEnv.DelMapkeysProInHome == GTYesNo.Yes && File.Exists(_userMapkeyFile))
            {
                Logger.Info(DeletingFileLog, _userMapkeyFile);
                if (!GTFileUtil.Delete(_userMapkeyFile, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_UserMapkeyPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative, ret => SetStartAborted(ret, app, _userMapkeyFile),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _userMapkeyFile);
            }

            if (_sysEnv.DelMapkeysProInText == GTYesNo.Yes && File.Exists(_txtMapkeyFile))
            {
                Logger.Info(DeletingFileLog, _txtMapkeyFile);
                if (!GTFileUtil.Delete(_txtMapkeyFile, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {
                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser,
                        "Creo_Error_Delete_TxtMapkeyPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative,
                        ret => SetStartAborted(ret, app, _txtMapkeyFile),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _txtMapkeyFile);
            }

            if (_sysEnv.DelMapkeysProInAltPath == GTYesNo.Yes && File.Exists(_altPathMapkeyFile))
            {
                Logger.Info(DeletingFileLog, _altPathMapkeyFile);
                if (!GTFileUtil.Delete(_altPathMapkeyFile, true) && AppContext.AppStatus.Contains(GTAppStates.Gui))
                {

                    GTMessenger.Send(new GTAskUserMessage(ErrAskUser, 
                        "Creo_Error_Delete_AltMapkeyPro",
                        MahApps.Metro.Controls.Dialogs.MessageDialogStyle.AffirmativeAndNegative,
                        ret => SetStartAborted(ret, app, _altPathMapkeyFile),
                        GTAskUserMessage.YesNoDialogSettings));
                }
            }
            else
            {
                Logger.Info(DeletingFileSkippedLog, _altPathMapkeyFile);
            }
        }

        /// <summary>
        /// A failed copy is logged and the loop moves to the next file, so one locked key does not
        /// stop the remaining ones. The exception itself goes only to the debug log.
        /// </summary>
        private static void DoCopyAllPsfKeys(GTCreoApp app, GTLogStringBuilder logMessages, IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                var psfFile = Path.GetFileName(file);

                logMessages.AppendLine("Sync " + psfFile);
                try
                {
                    CopyPsfAndCreateBat(app, file, psfFile);
                }
                catch (Exception ex)
                {
                    logMessages.AppendLine(
                        $"ERROR: Can not write file {psfFile} to {app.AppDefinition.GetPsfFile(file, false)}. Reason {ex.GetBaseException()}");
                    Logger.Debug(ex);
                }
            }
        }

        /// <summary>
        /// A missing file in a layer is logged and skipped, so layers without the key cost nothing
        /// and earlier copies stay in place.
        /// </summary>
        private static void DoCopyPsfKey(GTCreoApp app, GTLogStringBuilder logMessages, string psf, string psfPath)
        {
            if (!File.Exists(psfPath))
            {
                logMessages.AppendLine("File " + psf + " not found");
                return;
            }

            logMessages.AppendLine("Sync only " + psf);
            try
            {
                CopyPsfAndCreateBat(app, psfPath, psf);
            }
            catch (Exception ex)
            {
                logMessages.AppendLine(
                    $"ERROR: Can not write file {psfPath} to {app.AppDefinition.GetPsfFile(psf, false)}. Reason {ex.GetBaseException()}");
                Logger.Debug(ex);
            }
        }

        /// <summary>
        /// Only an Affirmative answer marks the app as aborted by the user. Any other answer leaves
        /// the start to proceed without the file being deleted.
        /// </summary>
        private void SetStartAborted(MahApps.Metro.Controls.Dialogs.MessageDialogResult ret, GTCreoApp app, string file)
        {
            if (ret != MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative) return;
            app.UserAbort = true;
            Logger.Warn(StartAboarted);
            Logger.Warn(NotDeleted, file);
        }

        /// <summary>
        /// Lists only the top level of the folder and drops names starting with an underscore. The
        /// ".psf" match is case-sensitive, so "a.PSF" is excluded. Results are sorted by the part
        /// after the last backslash.
        /// </summary>
        private static IEnumerable<string> SearchPsfKeys(string searchFolder)
        {
            try
            {
                // Wrapping the query in a List forces enumeration inside the try, so a missing or
                // unreadable folder is caught and yields an empty list instead of failing later in
                // the caller.
                return new List<string>(Directory.EnumerateFiles(searchFolder)
                    .Where(x => !Path.GetFileName(x).StartsWith('_'))
                    .Where(x => x.EndsWith(".psf"))
                    .OrderBy(x => x.Substring(x.LastIndexOf("\\", StringComparison.Ordinal) + 1)));
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
                return new List<string>(0);
            }
        }

        /// <summary>
        /// Copies the .psf over any existing destination, then provides a .bat launcher. Any
        /// exception retries after 50 ms. Count starts at 0 and the exception is rethrown once
        /// count exceeds 10, so the attempt with count 11 is the last: 12 tries in all, made
        /// through recursion.
        /// </summary>
        private static void TryCopyFile(GTCreoApp app, string file, string psfFile, string destFileName, bool useTempLocation, int count = 0)
        {
            try
            {
                // A null source also throws inside the try, so it goes through the same retries
                // before the exception escapes.
                File.Copy(file ?? throw new InvalidOperationException(), destFileName, true);

                // The source-side .bat is looked up beside the source file using the source's base
                // name. The destination .bat name comes from psfFile.
                var batFile = GTFileUtil.PathCombine(Path.GetDirectoryName(file) ?? throw new InvalidOperationException(),
                    Path.GetFileNameWithoutExtension(file) + ".bat");
                var psfBat = Path.GetFileNameWithoutExtension(psfFile) + ".bat";
                var batName = app.AppDefinition.GetPsfFile(psfBat, useTempLocation);

                // A .bat shipped next to the .psf always replaces the destination one. A generated
                // one is written only when no .bat exists at the destination, so earlier files are
                // kept.
                if (File.Exists(batFile))
                {
                    File.Copy(batFile, batName, true);
                }
                else if (!File.Exists(batName))
                {
                    // The generated launcher runs the Creo executable with the copied .psf and
                    // passes all of its own arguments through via %*.
                    var command = $"\"{app.GetExecutionFile()}\" \"{destFileName}\" %*";
                    var lines = new[] {"@echo off", command};
                    File.WriteAllLines(batName, lines);
                }
                

            }
            catch
            {
                if (count > 10)
                {
                    throw;
                }

                count++;
                Thread.Sleep(50);
                TryCopyFile(app, file, psfFile, destFileName, useTempLocation, count);
            }
        }
    }
}
