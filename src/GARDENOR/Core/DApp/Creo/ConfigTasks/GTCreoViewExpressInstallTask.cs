/*
 * Installs from the setup file passed to the constructor by running a signed PowerShell script
 * that takes all its inputs from environment variables. In validation it builds a command-line
 * string, definitions path and version labels and writes them to the project's view model. OnDo
 * and OnValidate each resolve the license path the same way: a fixed fallback, replaced by the
 * database's default license server when that entry is non-empty and unlocked. The setup file's
 * product version is read on every call and drives the main version, folder names and labels.
 */
using System.Diagnostics;
using System.IO;
using System.Security;
using CreoApp.Database;
using CreoApp.Install.Enum;
using GARDENOR.Crypt;
using Shared.Extensions;
using Shared.DApp.Generic;
using Shared.Util;
using ILogger = NLog.ILogger;
using LogManager = NLog.LogManager;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
    /// <summary>
    /// The setup file given here is the only per-instance input, and both OnDo and OnValidate read
    /// its version resource and directory.
    /// </summary>
    class GTCreoViewExpressInstallTask(string setupFile) : GTGenericCreoTask
    {
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(App).ToString());
        
        private readonly string _setupFile = setupFile;
        
        /// <summary>
        /// Only OnValidate fills this, and it then copies it to the view model. OnDo builds its own
        /// script inputs and does not use it.
        /// </summary>
        private string _installString;

        public override void OnDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app)
        {
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start Installing Creo");
            
            // Fallback license path, kept when the database call throws or the configured server
            // is empty or locked.
            var creoLicPath = "7788@localhost";
            try
            {
                CreoApp.Database.GTCreoDatabase gtCreoDatabase = new GTCreoDatabase();
                var creoLicServer = gtCreoDatabase.GetPtcLicServerById(prj.SysEnv.PTCDefaultLicServer);
                // A null lookup result throws on member access here. The catch swallows it, which
                // leaves the fallback in place.
                if (!creoLicServer.CreoLicServer.IsEmpty() && !creoLicServer.Locked)
                    creoLicPath = creoLicServer.CreoLicServer;
            }
            catch
            {
                // ignored
            }
            
            var process = new Process();
            // This call is outside any try, so a missing setup file makes GetVersionInfo throw
            // FileNotFoundException out of OnDo.
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
            int mainVersion = GTAbstractCreoStrategy.GetMainVersion(fileVersionInfo.ProductVersion);
            // Apart from its path, these variables are the script's only inputs. They are set on
            // the start info, so only the child process sees them.
            process.StartInfo.EnvironmentVariables["LICENSEPATHFORM"] = "ServerAndPort";
            process.StartInfo.EnvironmentVariables["LICENSEPATH"] = creoLicPath;
            process.StartInfo.EnvironmentVariables["PTC_DIR"] = prj.SysEnv.InstallTargetFolder;
            process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_DEFINITION_DIR"] = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definition", "standard") + "\\";
            // If GetMainVersion returns 10, for example, the script gets "10" here, "Creo 10.0" as
            // the version label and "10" as the platform value.
            process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_MAIN_VERSION"] = $"{mainVersion}";
            process.StartInfo.EnvironmentVariables["CREO_VERSION"] = $"Creo {mainVersion}.0";
            process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_VERSION"] = fileVersionInfo.ProductVersion;
            process.StartInfo.EnvironmentVariables["CREO_DATECODE"] = "latest";
            process.StartInfo.EnvironmentVariables["PTC_INST_DIR"] = prj.SysEnv.InstallTargetFolder;
            process.StartInfo.EnvironmentVariables["CREOPLATFORM"] = mainVersion.ToString();
            process.StartInfo.EnvironmentVariables["CREO_SWR_DIR"] = new FileInfo(_setupFile).DirectoryName;
            process.StartInfo.EnvironmentVariables["CREO_CMF_DIR"] = GTFileUtil.PathCombine($"{prj.SysEnv.InstallTargetFolder}", "Creo " + fileVersionInfo.ProductVersion, "Common Files") ;
            process.StartInfo.EnvironmentVariables["SRC_DIR"] = new FileInfo(_setupFile).DirectoryName;
            
            string scriptFile = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "scripts", "gardenor_creo_install_creoview_express.ps1");
            // The check comes after the environment is built, and if it fails no process is
            // started.
            if (!GTCryptor.CheckSignature(scriptFile))
            {
                Logger.Error("Invalid signature of {0}", scriptFile);
                return;
            }
            process.StartInfo.FileName = GTFileUtil.PathCombine(process.StartInfo.EnvironmentVariables["WINDIR"], "System32", "WindowsPowerShell", "v1.0", "powershell.exe");
            process.StartInfo.Arguments = @"-NoProfile -ExecutionPolicy remotesigned -File """ + scriptFile + @""" -Verb RunAs";

            if (!prj.SysEnv.AdminUserName.IsEmpty())
            {
                // The using block disposes the SecureString once the process has exited or Start
                // has thrown.
                using (SecureString secPassword = new SecureString())
                {
                    GTCryptor.SetInfos(process, secPassword, prj.SysEnv.AdminUserName, prj.SysEnv.AdminPassword, prj.SysEnv.AdminPwdOrgId);
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    // Reading all of standard error before WaitForExit keeps the child from
                    // blocking on a full pipe.
                    string errorOutput = process.StandardError.ReadToEnd();
                    if (!string.IsNullOrEmpty(errorOutput))
                        Logger.Error("{0}", errorOutput);
                    process.WaitForExit();
                }
            }
            else
            {
                // Without admin credentials, standard error is not redirected, so nothing from the
                // script reaches the log.
                process.Start();
                process.WaitForExit();
            }

            // This is logged whatever the script's exit code, which is not read.
            Logger.Info("Finished Installing Creo");
            Logger.Info("");
        }

        /// <summary>
        /// Starts no process. It derives the install values and pushes them into the project's view
        /// model, so prj must be a GTCreoProject or the casts throw InvalidCastException.
        /// </summary>
        public override void OnValidate(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app)
        {
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start Validate installing Creo");

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
            int mainVersion = GTAbstractCreoStrategy.GetMainVersion(fileVersionInfo.ProductVersion);
            var creoLicPath = "7788@localhost";
            try
            {
                CreoApp.Database.GTCreoDatabase gtCreoDatabase = new GTCreoDatabase();
                var creoLicServer = gtCreoDatabase.GetPtcLicServerById(prj.SysEnv.PTCDefaultLicServer);
                if (!creoLicServer.CreoLicServer.IsEmpty() && !creoLicServer.Locked)
                    creoLicPath = creoLicServer.CreoLicServer;
            }
            catch
            {
                // ignored
            }

            // The upgrade switch is added only when the project's install type is Upgrade;
            // otherwise an empty string is inserted.
            string upgrade = prj.Prj.InstallType == GTCreoInstallType.Upgrade ? "-upgrade" : "";
            // The definitions folder is the parametric install folder plus
            // definition\XmlFiles\Creo plus the main version, e.g. XmlFiles "std" and main version
            // 10 give ...\definition\std\Creo10. The same path is stored below as Definitions,
            // along with the setup path, target folder, "Creo 10.0" label and full product
            // version.
            _installString=  $"-progressbar ${upgrade} -xmlall \"{(GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definition", prj.SysEnv.XmlFiles, $"Creo{mainVersion}"))}\" -destination \"{prj.SysEnv.InstallTargetFolder}\" -licensesource {creoLicPath}";
            
            ((GTCreoProject)prj).Model.AppViewModel.InstallString = _installString;
            ((GTCreoProject)prj).Model.AppViewModel.Setup = _setupFile;
            ((GTCreoProject)prj).Model.AppViewModel.InstallTargetFolder = prj.SysEnv.InstallTargetFolder;
            ((GTCreoProject)prj).Model.AppViewModel.Definitions = GTFileUtil.PathCombine(
                GTAppUtil.GetInstallFolder("parametric"), 
                "definition", 
                prj.SysEnv.XmlFiles,
                $"Creo{mainVersion}");
            ((GTCreoProject)prj).Model.AppViewModel.CreoVersion = $"Creo {mainVersion}.0";
            ((GTCreoProject)prj).Model.AppViewModel.NewVersion = fileVersionInfo.ProductVersion;

            Logger.Info("Finished Validate installing Creo");
        }
    }
}
