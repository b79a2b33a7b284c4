/*
 * Installs the application from a setup executable by running signed PowerShell and batch scripts
 * taken from a base install directory chosen in the constructor. OnValidate finds the XML
 * definition folder, builds the install arguments for the view model and checks that all seven
 * PowerShell scripts have valid signatures. OnDo runs three steps in a fixed order: per-unit
 * prepare batch files, the elevated PowerShell install, then per-unit finalize batch files.
 * SetEnvironmentVariables gives every child process the same environment, so the scripts read
 * versions, paths and option flags from there rather than from arguments.
 */
using CreoApp.Install.Enum;
using Database.Model.Templates.System;
using GARDENOR.Crypt;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using Shared;
using Shared.AppStatus;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

internal class GTCreoInstallTask : GTGenericCreoTask
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// All script paths below are built once in the constructor from _baseInstallDir, so a later
    /// change to that field does not move them.
    /// </summary>
    private readonly string _doInstallCreoElevatedScript;
    private readonly string _doInstallCreoScript;
    private readonly string _fireWallScript;
    private readonly string _installCreoScript;
    private readonly string _installHelpScript;
    private readonly string _installQualityAgentScript;
    private readonly string _setupFile;
    private readonly string _setupHelpFile;
    private readonly string _taskKillScript;
    /// <summary>
    /// Set only by OnValidate and copied to the view model; OnDo does not read it.
    /// </summary>
    private string _installString;

    /// <summary>
    /// Root for scripts and definitions; CalculateDefinitionDir and the prepare/finalize steps all
    /// resolve against it.
    /// </summary>
    private string _baseInstallDir;

    public GTCreoInstallTask(string setupFile, string setupHelpFile)
    {
        _setupFile = setupFile;
        _setupHelpFile = setupHelpFile;

        // Start with the local install folder; the next block may replace it with a location on
        // the main sync server.
        _baseInstallDir = GTAppUtil.GetInstallFolder("parametric");
        var path = SyncContext.GetSyncServer?.FirstOrDefault(x => x.IsMain)?.TxtPath;

        // Switch to the server copy only when the root directory has no "parametric" folder and
        // the main sync server has a path, e.g. path "\\srv\share" and system "X" give
        // "\\srv\share\X\parametric\install".
        if (!Directory.Exists(GTFileUtil.PathCombine(GTAppUtil.GetRootDir(null), "parametric")) &&
            !path.IsEmpty())
        {
            _baseInstallDir = GTFileUtil.PathCombine(path, GTAppUtil.GetAppSystem(), "parametric",
                "install");
        }

        // Each script lives under the "scripts" subfolder of the chosen base directory.
        _doInstallCreoScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_do_install.ps1");
        _doInstallCreoElevatedScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_do_install_elevated.ps1");
        _installCreoScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_install_creo.ps1");
        _installHelpScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_install_creo_help.ps1");
        _fireWallScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_install_firewall_entries.ps1");
        _installQualityAgentScript =
            GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_install_qualityagent.ps1");
        _taskKillScript = GTFileUtil.PathCombine(_baseInstallDir, @"scripts", @"gardenor_creo_install_taskkill.ps1");
    }

    /// <summary>
    /// Runs after validation and reads the setup file's version again, so OnDo does not depend on
    /// state stored by OnValidate.
    /// </summary>
    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start Installing Creo");
        prj.SendProgressDetail("Installing Creo");
        // The main version derived from ProductVersion is passed to all three steps, so each child
        // process sees the same version values.
        var creoSetupFileVersionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
        var mainVersion = GTAbstractCreoStrategy.GetMainVersion(creoSetupFileVersionInfo.ProductVersion);
        // InstallCreo catches Win32Exception and returns early on a bad signature, so the finalize
        // step still runs in those cases.
        PrepareInstallCreo(prj, app, mainVersion, creoSetupFileVersionInfo);
        InstallCreo(prj, app, mainVersion, creoSetupFileVersionInfo);
        FinalizeInstallCreo(prj, app, mainVersion, creoSetupFileVersionInfo);

        Logger.Info("Finished Installing Creo");
        Logger.Info("");
        // Reset the definition registry and clear the install-running status only after all three
        // steps have returned.
        GTAppDefinitionRegistry.GetRegistry().ResetRegistry();

        GTMessenger.Send(new GTRemoveAppStatus(GTAppStates.InstallSyncRunning));
    }

    /// <summary>
    /// Fills the view model and throws GTValidationException when no XML folder exists or any
    /// script signature is invalid.
    /// </summary>
    public override void OnValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start Validate installing Creo");
        var creoSetupFileVersionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
        var mainVersion = GTAbstractCreoStrategy.GetMainVersion(creoSetupFileVersionInfo.ProductVersion);

        // For an upgrade the argument list gains "-upgrade"; otherwise the empty string leaves a
        // double space, which the installer sees as one separator.
        var upgrade = prj.Prj.InstallType == GTCreoInstallType.Upgrade ? "-upgrade" : "";
        var defaultDir = CalculateDefinitionDir();

        // CalculateDefinitionDir returns the empty string when neither a unit folder nor
        // "standard" has an XML subfolder.
        if (defaultDir.IsEmpty())
        {
            throw new GTValidationException("445", "No XML folder found");
        }


        _installString = $"-progressbar {upgrade} " +
                         $"-xmlall \"{GTFileUtil.PathCombine(defaultDir, "XML")}\" " +
                         $"-destination {prj.SysEnv.InstallTargetFolder} ";

        // The cast requires prj to be a GTCreoProject; any other implementation throws
        // InvalidCastException here.
        var viewModel = ((GTCreoProject)prj).Model.AppViewModel;

        viewModel.InstallString = _installString;

        viewModel.Setup = _setupFile;
        viewModel.InstallTargetFolder = prj.SysEnv.InstallTargetFolder;
        // Shown definitions path is built from the local install folder and the configured
        // XmlFiles name plus "Creo" and the main version.
        viewModel.Definitions =
            GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definitions", prj.SysEnv.XmlFiles, $"Creo{mainVersion}");
        viewModel.CreoVersion = $"Creo {mainVersion}.0";
        viewModel.NewVersion = creoSetupFileVersionInfo.ProductVersion;


        // Signatures are checked last, so a missing XML folder is reported before any script
        // problem.
        CheckPowerShellScripts();
        Logger.Info("Finished Validate installing Creo");
    }

    /// <summary>
    /// Picks the definition folder whose "XML" subfolder exists and returns it with a trailing
    /// backslash.
    /// </summary>
    private string CalculateDefinitionDir()
    {
        // Units are walked from last to first, so the last unit with an XML folder wins; with
        // units A and B both having one, B is returned.
        foreach (var unit in Globals.CurrentUnits.AsEnumerable().Reverse())
        {
            // A null TxtConfigPath is passed straight to PathCombine here, unlike the prepare and
            // finalize loops that replace it with "".
            var xmlDirBase = GTFileUtil.PathCombine(_baseInstallDir, "definitions", unit.Unit.TxtConfigPath) + "\\";
            if (Directory.Exists(GTFileUtil.PathCombine(xmlDirBase, "XML")))
            {
                return xmlDirBase;
            }
        }
        // Fall back to "standard" only when no unit folder has XML; if that is missing too, the
        // empty string signals failure.
        string xmlDir = GTFileUtil.PathCombine(_baseInstallDir, "definitions", "standard") + "\\";
        if (!Directory.Exists(GTFileUtil.PathCombine(xmlDir, "XML")))
        {
            return string.Empty;
        }

        return xmlDir;
    }

    /// <summary>
    /// Checks the seven scripts in a fixed order and throws code "444" naming the first file that
    /// fails.
    /// </summary>
    private void CheckPowerShellScripts()
    {
        if (!GTCryptor.CheckSignature(_doInstallCreoScript))
        {
            throw new GTValidationException("444", "File '" + _doInstallCreoScript + "' has no valid signature");
        }
        if (!GTCryptor.CheckSignature(_doInstallCreoElevatedScript))
        {
            throw new GTValidationException("444", "File '" + _doInstallCreoElevatedScript + "' has no valid signature");
        }
        if (!GTCryptor.CheckSignature(_installCreoScript))
        {
            throw new GTValidationException("444", "File '" + _installCreoScript + "' has no valid signature");
        }

        if (!GTCryptor.CheckSignature(_installHelpScript))
        {
            throw new GTValidationException("444", "File '" + _installHelpScript + "' has no valid signature");
        }

        if (!GTCryptor.CheckSignature(_fireWallScript))
        {
            throw new GTValidationException("444", "File '" + _fireWallScript + "' has no valid signature");
        }

        if (!GTCryptor.CheckSignature(_installQualityAgentScript))
        {
            throw new GTValidationException("444", "File '" + _installQualityAgentScript + "' has no valid signature");
        }

        if (!GTCryptor.CheckSignature(_taskKillScript))
        {
            throw new GTValidationException("444", "File '" + _taskKillScript + "' has no valid signature");
        }
    }

    /// <summary>
    /// Runs each existing "gardenor_creo_install_finalize.bat" one after another and waits for each
    /// before starting the next.
    /// </summary>
    private void FinalizeInstallCreo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, int mainVersion,
        FileVersionInfo i)
    {
        // "standard" runs first, then units in their list order, the reverse of the order
        // CalculateDefinitionDir searches.
        var list = new List<string> { "standard" };
        list.AddRange(Globals.CurrentUnits.Select(x => x.Unit.TxtConfigPath));
        foreach (var unitPath in list)
        {
            // A null unit path becomes "", so the lookup falls back to the definitions root.
            var finalizeScript = GTFileUtil.PathCombine(_baseInstallDir,
                @"definitions",
                unitPath ?? "",
                "gardenor_creo_install_finalize.bat") ?? "";
            if (File.Exists(finalizeScript))
            {
                Process p = new();
                p.StartInfo.FileName = finalizeScript;
                SetEnvironmentVariables(p, prj, app, mainVersion, i);
                p.StartInfo.RedirectStandardError = true;
                p.Start();
                // Stderr is read to the end before WaitForExit, which avoids a deadlock when the
                // redirected pipe buffer fills.
                Logger.Error(p.StandardError.ReadToEnd());
                p.WaitForExit();
            }
        }
    }

    /// <summary>
    /// Starts PowerShell under the admin credentials from the system environment and reports wrong
    /// credentials or untrusted signatures through dialogs instead of throwing.
    /// </summary>
    private void InstallCreo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, int mainVersion,
        FileVersionInfo i)
    {
        SecureString ssPwd = null;
        try
        {
            // To start process as Administrator 
            Process adminP = new();
            // WINDIR comes from StartInfo's environment, which starts as the current process
            // environment.
            adminP.StartInfo.FileName = GTFileUtil.PathCombine(
                adminP.StartInfo.EnvironmentVariables["WINDIR"],
                "System32", "WindowsPowerShell",
                "v1.0", "powershell.exe");
            SetEnvironmentVariables(adminP, prj, app, mainVersion, i);

            // A failed signature only logs and returns, so OnDo continues with the finalize step.
            if (!GTCryptor.CheckSignature(_installCreoScript))
            {
                Logger.Error("Invalid signature of {0}", _installCreoScript);
                return;
            }

            adminP.StartInfo.Arguments = "-NoProfile -ExecutionPolicy remotesigned -File \"" +
                                         _doInstallCreoScript +
                                         "\" -Verb RunAs";
            adminP.StartInfo.RedirectStandardError = true;
            // Credentials are set after the environment and arguments; the SecureString it creates
            // is disposed in the finally block.
            SetAdminCredentials(adminP, prj, out ssPwd);

            adminP.Start();
            // Read stderr fully before WaitForExit so the child cannot block on a full pipe.
            var lErr = adminP.StandardError.ReadToEnd();
            if (!lErr.IsEmpty())
            {
                Logger.Error(lErr);
                // Stderr containing "ParentContainsErrorRecordException" is answered with the
                // untrusted-signature dialog.
                if (lErr.Contains("ParentContainsErrorRecordException"))
                {
                    GTMessenger.Send(new GTAskUserMessage("Dialog_Sig_Untrusted", "Dialog_Sig_Untrusted_Info", null, null,
                        MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
                }
            }

            adminP.WaitForExit();
        }
        catch (Win32Exception)
        {
            // Start throws Win32Exception when the process cannot start under the given account,
            // such as a wrong user name or password.
            GTMessenger.Send(new GTAskUserMessage("Dialog_UserName_Password_wrong", "Dialog_UserName_Password_wrong_Info", null, null,
                MessageDialogStyle.Affirmative, GTAskUserMessage.OkCancelDialogSettings));
        }
        finally
        {
            // ssPwd stays null if an exception occurs before SetAdminCredentials runs, hence the
            // null check.
            ssPwd?.Dispose();
        }
    }


    /// <summary>
    /// Same per-unit loop as the finalize step, with "gardenor_creo_install_prepare.bat"; absent
    /// files are skipped.
    /// </summary>
    private void PrepareInstallCreo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, int mainVersion,
        FileVersionInfo i)
    {
        var list = new List<string> { "standard" };
        list.AddRange(Globals.CurrentUnits.Select(x => x.Unit.TxtConfigPath));
        foreach (var unitPath in list)
        {
            var prepareScript = GTFileUtil.PathCombine(_baseInstallDir,
                @"definitions",
                unitPath ?? "",
                "gardenor_creo_install_prepare.bat") ?? "";
            // Folders without a prepare script are skipped silently.
            if (File.Exists(prepareScript))
            {
                Process p = new();
                p.StartInfo.FileName = prepareScript;
                SetEnvironmentVariables(p, prj, app, mainVersion, i);
                p.StartInfo.RedirectStandardError = true;
                p.Start();
                Logger.Error(p.StandardError.ReadToEnd());
                p.WaitForExit();
            }
        }
    }


    /// <summary>
    /// Always creates ssPwd, even without a user name, so the caller can dispose it on every path.
    /// </summary>
    private void SetAdminCredentials(Process adminP, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
        out SecureString ssPwd)
    {
        ssPwd = new SecureString();
        // Enter Administrator's username and password
        adminP.StartInfo.Verb = "runas";

        // With no admin user name configured, only the "runas" verb is set.
        if (!prj.SysEnv.AdminUserName.IsEmpty())
        {
            GTCryptor.SetInfos(adminP, ssPwd, prj.SysEnv.AdminUserName, prj.SysEnv.AdminPassword,
                prj.SysEnv.AdminPwdOrgId);
        }
    }

    /// <summary>
    /// Builds the environment shared by every child process; each call runs CalculateDefinitionDir
    /// again, so folder changes between calls are picked up.
    /// </summary>
    private void SetEnvironmentVariables(Process p, IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj,
        GTCreoApp app, int mainVersion,
        FileVersionInfo creoSetupFileVersionInfo)
    {
        // An empty execution path falls back to the temp folder as working directory.
        p.StartInfo.WorkingDirectory = prj.SysEnv.InstallExecutionPath.IsEmpty()
            ? GTAppUtil.GetTempFolder()
            : prj.SysEnv.InstallExecutionPath;

        // GARDENOR_CREO_INSTALL_ are variables calculated by the app and used in the powershell scripts.
        // mainversion: e.g. 4,5,6
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_MAIN_VERSION"] = $"{mainVersion}";
        p.StartInfo.EnvironmentVariables["CREO_VERSION"] = $"Creo {mainVersion}.0";
        // creo version: 4.0/5.0/6.0/7.0/8.0/9.0/10.0
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_VERSION"] =
            creoSetupFileVersionInfo.ProductVersion;
        p.StartInfo.EnvironmentVariables["CREO_DATECODE"] = "latest";
        p.StartInfo.EnvironmentVariables["CREOPLATFORM"] = mainVersion.ToString();
        p.StartInfo.EnvironmentVariables["LICENSEPATHFORM"] = "ServerAndPort";
        // creo install location
        var prefix = prj.SysEnv.InstallTargetFolder;
        // Trailing backslashes are removed, e.g. "C:\Apps\" becomes "C:\Apps".
        p.StartInfo.EnvironmentVariables["PTC_DIR"] =
            prefix.TrimEnd('\\');
        p.StartInfo.EnvironmentVariables["PTC_INST_DIR"] =
            prefix.TrimEnd('\\');
        p.StartInfo.EnvironmentVariables["CREO_CMF_DIR"] =
            GTFileUtil.PathCombine(prefix ?? "",
                "Creo " + creoSetupFileVersionInfo.ProductVersion,
                "Common Files");
        // The yes/no options become "1" or "0".
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_TASKKILL"] =
            prj.SysEnv.DoTaskKills == GTYesNo.Yes ? "1" : "0";
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_FIREWALL"] =
            prj.SysEnv.WriteFireWallEntries == GTYesNo.Yes ? "1" : "0";
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_DIAGNOSTIC"] =
            prj.SysEnv.InstallDiagnosticTools == GTYesNo.Yes ? "1" : "0";
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_VIEWER"] =
            prj.SysEnv.InstallThumbnailViewer == GTYesNo.Yes ? "1" : "0";
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_HELP"] =
            prj.SysEnv.InstallHelp == GTYesNo.Yes ? "1" : "0";
        // Finally, this variables are read from latest project
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_PROJECT_ADD_FILES"] =
            prj.Prj.AdditionalFiles;
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_DEFINITIONS_DIR"] =
            GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definitions");
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_XML_DIR"] = GTFileUtil.PathCombine(
            CalculateDefinitionDir(), "XML",
            $"Creo{mainVersion}");
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_HELP_XML_DIR"] = GTFileUtil.PathCombine(
            CalculateDefinitionDir(), "XML",
            $"help_Creo{mainVersion}");
        // Upgrade is passed only when the project asks for it and app has an AppDefinition; its
        // leading space lets scripts append it directly.
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_UPGRADE"] =
            prj.Prj.InstallType == GTCreoInstallType.Upgrade && app.AppDefinition != null
                ? " -upgrade"
                : "";

        // Example value: "standard|unitA|unitB", in unit order after "standard".
        var list = new List<string> { "standard" };
        list.AddRange(Globals.CurrentUnits.Select(x => x.Unit.TxtConfigPath));

        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_UNIT_FOLDERS"] = string.Join("|", list);

        // Empty when no XML folder is found.
        var xmlDir = CalculateDefinitionDir();
        p.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_DEFINITION_DIR"] = xmlDir;


        // Only set when the help setup file exists, so scripts can tell by its absence that no
        // help media is present.
        if (File.Exists(_setupHelpFile))
        {
            p.StartInfo.Environment["CREO_HLP_DIR"] = new FileInfo(_setupHelpFile).DirectoryName;
        }

        // Directory holding the main setup file.
        p.StartInfo.EnvironmentVariables["CREO_SWR_DIR"] = new FileInfo(_setupFile).DirectoryName;

        // Called last, after every value on StartInfo is in place.
        p.ResolveSettings();
    }
}
