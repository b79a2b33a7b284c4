/*
 * Runs a signed PowerShell uninstall script, then resets the app definition registry and sends a
 * message that removes the InstallSyncRunning status. If the script's signature check fails, the
 * method logs and returns at once, so neither the registry reset nor the status message happens.
 * When the system environment names an admin user, the process runs with those credentials and its
 * standard error goes to the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using GARDENOR.Crypt;
using Shared.Extensions;
using Shared.Messages;
using Shared.Messages.Impl;
using Newtonsoft.Json;
using Shared.DApp.Generic;
using Shared.Util;
using SecureString = System.Security.SecureString;
using ILogger = NLog.ILogger;
using LogManager = NLog.LogManager;
namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
    /// <summary>
    /// Uninstallation of Creo with powershell scripts
    /// </summary>
    class GTCreoUnInstallTask : GTGenericCreoTask
    {
        private static readonly ILogger? Logger = LogManager.GetLogger(typeof(App).ToString());

        public override void OnDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app)
        {
            Logger.Info("{0}", new string('-', 68));
            Logger.Info("Start Uninstalling Creo");

            prj.SendProgressDetail("Uninstalling Creo");

            string scriptFile = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "scripts", "gardenor_creo_install_creo_uninstall.ps1");
            if (!GTCryptor.CheckSignature(scriptFile))
            {
                Logger.Error("Invalid signature of {0}", scriptFile);
                return;
            }
            var process = new Process();
            // WINDIR is read from the start info's environment block, which begins as a copy of
            // this process's environment, so the path follows the running system's Windows folder.
            process.StartInfo.FileName = GTFileUtil.PathCombine(process.StartInfo.EnvironmentVariables["WINDIR"], "System32", "WindowsPowerShell", "v1.0", "powershell.exe");
            process.StartInfo.Arguments = "-NoProfile -ExecutionPolicy remotesigned -File \"" + scriptFile + "\" -Verb RunAs";
            // The script gets the parent of the common files folder, e.g. "D:\Apps\Prod\Common
            // Files" becomes "D:\Apps\Prod".
            process.StartInfo.EnvironmentVariables["CREO_SWR_DIR"] = Directory.GetParent(app.AppDefinition.CommonFilesLocation).ToString();
            var secPassword = new SecureString();
            if (!prj.SysEnv.AdminUserName.IsEmpty())
            {
                GTCryptor.SetInfos(process, secPassword, prj.SysEnv.AdminUserName, prj.SysEnv.AdminPassword, prj.SysEnv.AdminPwdOrgId);
                process.StartInfo.RedirectStandardError = true;
            }
            try
            {
                process.Start();
                if (process.StartInfo.RedirectStandardError)
                {
                    // Standard error is read to the end before waiting, so the child cannot stall
                    // on a full pipe while this side waits for it to exit.
                    string errOutput = process.StandardError.ReadToEnd();
                    if (!string.IsNullOrEmpty(errOutput))
                        Logger.Error(errOutput);
                }
                process.WaitForExit(); 
            }
            catch (Exception ex)
            {
                // Start and credential failures land here, and the method still goes on to the
                // registry reset below.
                Logger.Error(ex);
            }
            secPassword.Dispose();

            Logger.Info("Finished Installing Creo");
            Logger.Info("");
            
            // Runs whatever the script's exit code, which is never read.
            GTAppDefinitionRegistry.GetRegistry().ResetRegistry();
            GTMessenger.Send(new GTRemoveAppStatus(global::Shared.AppStatus.GTAppStates.InstallSyncRunning, null));
        }
    }
}
