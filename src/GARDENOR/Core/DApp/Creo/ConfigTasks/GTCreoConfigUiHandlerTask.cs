/*
 * Manages Creo customization .ui files around a project run. OnValidate builds the admin and user
 * file names and the home, start, text-directory and alternative-path locations, then checks write
 * rights. OnBeforeDo deletes the files at those locations that the system settings mark for
 * removal. OnDo copies an admin file into the text directory or alternative path, and a user file
 * into the chosen user destination. All these paths live in instance fields that OnValidate fills,
 * so OnBeforeDo, OnDo and GetConfigs rely on it having run first.
 */
using NLog;
using PostSharp.Aspects;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DB.DTO;
using GARDENOR.Shared.Logging;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
    [SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "<Pending>")]
    internal class GTCreoConfigUiHandlerTask : GTGenericCreoTask
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// Path segments for the default per-user settings folder under ApplicationData, used when
        /// no PtcWfRoot is configured.
        /// </summary>
        private const string Ptc = "PTC";
        private const string ProEngineer = "ProENGINEER";
        private const string Wildfire = "Wildfire";
        private const string Wf = ".wf";
        private const string Settings = ".Settings";
        /// <summary>
        /// Error code carried by every GTValidationException thrown from CheckAccess.
        /// </summary>
        private const string ErrorCode = "ERR-4";

        /// <summary>
        /// Names and paths below are set in OnValidate; OnDo later resolves _configUiHome once
        /// more.
        /// </summary>
        private string _adminConfigUiAltPath;
        private string _adminConfigUiFileName;
        private string _configUiHome;
        private string _configUiStart;
        private string _configUiTxT;
        private string _projectDir;
        /// <summary>
        /// Assigned in OnValidate; OnBeforeDo only fills it from the project when it is still null.
        /// </summary>
        private IGTCreoSystemEnvs _sysEnv;
        private string _userConfigUiDestination;
        private string _userConfigUiFileName;

        public List<List<string>> GetConfigs()
        {
            // Two single-entry lists, admin file first and user file second; an entry is an empty
            // string when its search found nothing.
            List<List<string>> configPaths = [[SearchAdminUiFile()], [SearchUserUiFile()]];
            return configPaths;
        }

        /// <summary>
        ///     Implementation of the Gss task, that is run before a project is executed.
        /// </summary>
        /// <param name="prj"></param>
        /// <param name="app"></param>
        public override void OnBeforeDo(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app)
        {
            // Keeps the settings captured in OnValidate and takes them from prj only if validation
            // has not run on this instance.
            _sysEnv ??= prj.SysEnv;

            // Each of the four locations is deleted only when its flag is Yes and the file exists;
            // a path still null makes File.Exists return false, so the skip message is logged.
            if (_sysEnv.DelConfigUiInHome == GTYesNo.Yes && File.Exists(_configUiHome))
            {
                Logger.Info("Deleting {0}", _configUiHome);
                GTFileUtil.Delete(_configUiHome, true, false);
            }
            else
            {
                Logger.Info("Skip deleting {0}", _configUiHome);
            }

            if (_sysEnv.DelConfigUiInStart == GTYesNo.Yes && File.Exists(_configUiStart))
            {
                Logger.Info("Deleting {0}", _configUiStart);
                GTFileUtil.Delete(_configUiStart, true, false);
            }
            else
            {
                Logger.Info("Skip deleting {0}", _configUiStart);
            }

            if (_sysEnv.DelConfigUiInText == GTYesNo.Yes && File.Exists(_configUiTxT))
            {
                Logger.Info("Deleting {0}", _configUiTxT);
                GTFileUtil.Delete(_configUiTxT, true, false);
            }
            else
            {
                Logger.Info("Skip deleting {0}", _configUiTxT);
            }

            if (_sysEnv.DelConfigUiInAltPath == GTYesNo.Yes && File.Exists(_adminConfigUiAltPath))
            {
                Logger.Info("Deleting {0}", _adminConfigUiAltPath);
                GTFileUtil.Delete(_adminConfigUiAltPath, true, false);
            }
            else
            {
                Logger.Info("Skip deleting {0}", _adminConfigUiAltPath);
            }
        }

       

        public override void OnDo(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app)
        {
            try
            {
                // Resolves the stored home path again through the app; _userConfigUiDestination
                // keeps the value chosen in OnValidate.
                _configUiHome = app.ResolveSetting(_configUiHome);
                Logger.Info("{0}",new string('-', 68));
                prj.SendProgressDetail("Copy ui file");
                // With copying disabled the method returns here, and the finally block still logs
                // the closing lines.
                if (prj.SysEnv.CopyConfigUi != GTYesNo.Yes)
                {
                    Logger.Info("Copy customization.ui disabled");
                    return;
                }

                Logger.Info("Copy customization.ui enabled");

                // The admin destination defaults to the Creo text directory.
                var path = GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), _adminConfigUiFileName);
                if (prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty())
                {
                    if (app.AppDefinition.IsLowerThan("9.0.1.0"))
                    {
                        Logger.Info(
                            "Alternative path is not supported in this Creo version. Fallback to Creo text directory.");
                    }
                    else
                    {
                        path = _adminConfigUiAltPath;
                    }
                }

                var fileFound = SearchAdminUiFile();
                // The admin file is copied only when nothing exists at the destination yet, a
                // source was found and the destination is writable, so an existing admin file is
                // never overwritten here.
                if (!File.Exists(path) && File.Exists(fileFound) && GTFileUtil.HasWriteAccessToFile(path))
                {
                    TryCopyFile(fileFound, path);
                }

                // A user file from UserConfigDir takes precedence; once it has been copied, the
                // searched user file is not used.
                if (CopyUserUi(prj, app, _userConfigUiDestination))
                {
                    return;
                }


                // Otherwise an existing user file at the destination is kept as it is.
                if (File.Exists(_userConfigUiDestination))
                {
                    Logger.Info("Skipping copy ui file. File {0} exists. Do not overwrite file.",
                        _userConfigUiDestination);
                    return;
                }

                if (!GTFileUtil.HasWriteAccessToFile(_userConfigUiDestination))
                {
                    Logger.Info("Skipping copy ui file. No rwx access for {0} .", _userConfigUiDestination);
                    return;
                }


                // Copies the first user file found by the search; if none was found, the empty
                // source path makes TryCopyFile log an error and return false instead of throwing.
                CopyUiToUserDir(SearchUserUiFile(), _userConfigUiDestination);
            }
            catch (Exception e)
            {
                // Any other failure is logged and swallowed, so the project run continues.
                Logger.Error(e);
            }
            finally
            {
                Logger.Info("Finished copying ui file");
                Logger.Info("");
            }
        }

        public override void OnValidate(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTCreoApp app)
        {
            // For a software type T this gives creo_T_admin_customization.ui and
            // creo_T_customization.ui.
            _adminConfigUiFileName = "creo_" + app.AppDefinition.GetSoftwareType() + "_admin_customization.ui";
            _userConfigUiFileName = "creo_" + app.AppDefinition.GetSoftwareType() + "_customization.ui";
            GTLogStringBuilder logMessages = new();
            logMessages.AppendLine("**********");
            logMessages.AppendLine("\tStart calculate config.ui");
            logMessages.AppendLine(prj.SysEnv.UiFileLocation == Api.Enums.SUT.GTUiFileLocation.Start
                ? "\tDestination user config.ui: Start folder"
                : "\tDestination user config.ui: %PTC_WF_ROOT%");
            // The alternative path is computed whenever AltPath is set, even if UseAltPath is No;
            // otherwise it stays null, which is why OnDo checks AltPath again before using it.
            if (!prj.SysEnv.AltPath.IsEmpty())
            {
                _adminConfigUiAltPath = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, _adminConfigUiFileName));
            }

            if (prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty())
            {
                logMessages.AppendLine("\tDestination admin config.ui: Alternative path");
            }
            else
            {
                logMessages.AppendLine("\tDestination admin config.ui: Creo Text");
            }

            _sysEnv = prj.SysEnv;
            // Project folder that SearchAdminUiFile and SearchUserUiFile look into.
            _projectDir = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
            // The text-directory file name is generated with the second argument true, unlike the
            // home and start file names.
            _configUiTxT = app.ResolveSetting(GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), GTCreoUtil.GenerateUiFileName(app.AppDefinition.GetSoftwareType(), true)));
            // Without PtcWfRoot the home file goes under
            // ApplicationData\PTC\ProENGINEER\Wildfire\.wf\.Settings; with it, under the resolved
            // root's .Settings folder, falling back to the ApplicationData path if resolving the
            // root throws.
            if (prj.Prj.PtcWfRoot.IsEmpty())
            {
                _configUiHome = GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Ptc, ProEngineer, Wildfire, Wf, Settings, 
                    GTCreoUtil.GenerateUiFileName(app.AppDefinition.GetSoftwareType()));
            }
            else
            {
                try
                {
                    _configUiHome = GTFileUtil.PathCombine(app.ResolveSetting(prj.Prj.PtcWfRoot), Settings, GTCreoUtil.GenerateUiFileName(app.AppDefinition.GetSoftwareType()));
                }
                catch
                {
                    _configUiHome = GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Ptc, ProEngineer, Wildfire, Wf, Settings, 
                        GTCreoUtil.GenerateUiFileName(app.AppDefinition.GetSoftwareType()));
                }
            }


            // Resolves the chosen home path once more, so any settings contained in the combined
            // path are expanded as well.
            _configUiHome = app.ResolveSetting(_configUiHome);

            // The start file sits in TxtProeUserDir or, when that is empty, in the process's
            // current directory.
            _configUiStart = app.ResolveSetting(GTFileUtil.PathCombine(
                (prj.Prj.TxtProeUserDir.IsEmpty()
                    ? Environment.CurrentDirectory
                    : prj.Prj.TxtProeUserDir), GTCreoUtil.GenerateUiFileName(app.AppDefinition.GetSoftwareType())));

            // UiFileLocation Start selects the start file as user destination; any other value
            // selects the home file, and the choice is also stored on the project.
            _userConfigUiDestination = prj.SysEnv.UiFileLocation == Api.Enums.SUT.GTUiFileLocation.Start
                ? _configUiStart
                : _configUiHome;

            ((GTCreoProject)prj).UserUiDestination = _userConfigUiDestination;
            // If this throws, the messages gathered so far are never handed to the project logger.
            CheckAccess(prj, logMessages);

            if (!File.Exists(_configUiHome))
            {
                logMessages.AppendLine(_configUiHome + " not found");
            }

            logMessages.AppendLine("\tFinished calculate config.ui");
            logMessages.AppendLine("**********");
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, logMessages);
        }

        
        /// <summary>
        /// Throws when a file marked for deletion, or the home folder needed for copying, is not
        /// writable. The home file is checked whether or not it exists, the text-directory file
        /// only when it exists. The folder check applies when CopyConfigUi and ConfigInHome are
        /// both Yes, whatever UiFileLocation says.
        /// </summary>
        private void CheckAccess(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            GTLogStringBuilder logMessages)
        {
            if (_sysEnv.DelConfigUiInHome == GTYesNo.Yes &&
                !GTFileUtil.HasWriteAccessToFile(_configUiHome, logMessages))
            {
                throw new GTValidationException(ErrorCode, "Insufficient rights for file " + _configUiHome,
                    GTErrorObject.GTSeverity.Error);
            }

            if (_sysEnv.DelConfigUiInText == GTYesNo.Yes && File.Exists(_configUiTxT) &&
                !GTFileUtil.HasWriteAccessToFile(_configUiTxT, logMessages))
            {
                throw new GTValidationException(ErrorCode, "Insufficient rights for file " + _configUiTxT,
                    GTErrorObject.GTSeverity.Error);
            }

            if (!File.Exists(_configUiTxT))
            {
                logMessages.AppendLine(_configUiTxT + " not found");
            }

            if (prj.SysEnv.CopyConfigUi == GTYesNo.Yes && prj.SysEnv.ConfigInHome == GTYesNo.Yes &&
                !GTFileUtil.HasWriteAccessToFolder(Path.GetDirectoryName(_configUiHome), logMessages))
            {
                throw new GTValidationException(ErrorCode, "Insufficient rights for file " + _configUiHome,
                    GTErrorObject.GTSeverity.Error);
            }
        }

        /// <summary>
        /// Creates the destination folder if needed, then copies with overwrite through
        /// TryCopyFile.
        /// </summary>
        private static void CopyUiToUserDir(string uiFile, string userConfigUiDestination)
        {
            var directory = Path.GetDirectoryName(userConfigUiDestination);
            if (!GTFileUtil.DirectoryExists(directory) && directory != null)
            {
                Directory.CreateDirectory(directory);
            }

            TryCopyFile(uiFile, userConfigUiDestination);
        }

        /// <summary>
        /// Copies UserConfigUi from UserConfigDir when that source exists and the destination does
        /// not, returning TryCopyFile's result. It returns false when UserConfigDir is empty, the
        /// source is missing or the destination already exists, so OnDo goes on with its own
        /// checks.
        /// </summary>
        private static bool CopyUserUi(
            IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
            IGTBaseApp app, string userConfigUiDestination)
        {
            if (!prj.SysEnv.UserConfigDir.IsEmpty())
            {
                var dir = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.UserConfigDir, prj.SysEnv.UserConfigUi));

                if (!File.Exists(dir))
                {
                    Logger.Info("No ui file found in {0}", dir);
                    return false;
                }

                Logger.Info("Found user config.ui {0}", dir);
                if (!File.Exists(userConfigUiDestination)) return TryCopyFile(dir, userConfigUiDestination);
            }

            Logger.Info("Skip copy user config.ui, found config.ui in {0}", userConfigUiDestination);
            return false;
        }


        /// <summary>
        /// Returns the first existing admin file in this order: current user folder (only with
        /// units), project folder, unit folders, standard folder. It returns an empty string when
        /// none exists or any lookup throws.
        /// </summary>
        private string SearchAdminUiFile()
        {
            try
            {
                if (Globals.UseUnits())
                {
                    var file = GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("parametric"), _adminConfigUiFileName);
                    if (File.Exists(file))
                    {
                        return file;
                    }
                }

                var projectDirFile = GTFileUtil.PathCombine(_projectDir, _adminConfigUiFileName);
                if (File.Exists(projectDirFile))
                {
                    return projectDirFile;
                }

                if (Globals.UseUnits())
                {
                    // Unit folders are tried in reverse of the order GetCurrentUnitFolders returns
                    // them.
                    foreach (var unitFolder in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
                    {
                        var unitFile = GTFileUtil.PathCombine(unitFolder, _adminConfigUiFileName);
                        if (File.Exists(unitFile))
                        {
                            return unitFile;
                        }
                    }
                }

                var creoStdFileUnitPath = GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("parametric"), _adminConfigUiFileName);
                return File.Exists(creoStdFileUnitPath) ? creoStdFileUnitPath : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same search as SearchAdminUiFile for the user file name, except that the current user
        /// folder is tried only when Globals.HasAdvExtLic is set.
        /// </summary>
        private string SearchUserUiFile()
        {
            try
            {
                if (Globals.HasAdvExtLic)
                {
                    var file = GTFileUtil.PathCombine(GTAppUtil.GetCurrentUserFolder("parametric"), _userConfigUiFileName);
                    if (File.Exists(file))
                    {
                        return file;
                    }
                }

                var projectDirFile = GTFileUtil.PathCombine(_projectDir, _userConfigUiFileName);
                if (File.Exists(projectDirFile))
                {
                    return projectDirFile;
                }

                if (Globals.UseUnits())
                {
                    foreach (var unitFolder in GTAppUtil.GetCurrentUnitFolders("parametric").Reverse())
                    {
                        var unitFile = GTFileUtil.PathCombine(unitFolder, _userConfigUiFileName);
                        if (File.Exists(unitFile))
                        {
                            return unitFile;
                        }
                    }
                }

                var creoStdFileUnitPath = GTFileUtil.PathCombine(GTAppUtil.GetStandardFolder("parametric"), _userConfigUiFileName);
                return File.Exists(creoStdFileUnitPath) ? creoStdFileUnitPath : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Creates the destination folder, copies with overwrite and returns true; any exception,
        /// including an empty or missing source, is logged and yields false.
        /// </summary>
        private static bool TryCopyFile(string adminUi, string adminUiDestination)
        {
            try
            {
                var dir = Path.GetDirectoryName(adminUiDestination);
                if (dir != null)
                {
                    Directory.CreateDirectory(dir);
                }

                File.Copy(adminUi, adminUiDestination, true);
                Logger.Info("Copy ui file from {0} to {1}", adminUi, adminUiDestination);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("ERROR: Can not write file {0} to {1}. Reason {2}", adminUi, adminUiDestination, e.GetBaseException());
                Logger.Debug(e);
                return false;
            }
        }
    }
}
