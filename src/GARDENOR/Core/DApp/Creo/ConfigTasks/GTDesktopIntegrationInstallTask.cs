/*
 * Installs a Creo desktop integration by running a signed PowerShell script and passing it all its
 * settings as environment variables on the child process. OnValidate and OnDo resolve the license
 * source the same way: a default server string, replaced by a database entry when that entry is
 * non-empty and not locked. OnValidate takes the main version from the setup file's product
 * version, builds the installer argument string and copies it, with related values, into the
 * project's view model. OnDo uses the same version data to fill the environment, checks the script
 * signature and starts PowerShell, under admin credentials when a user name is configured.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using Database.Model.Templates.System;
using GARDENOR.Crypt;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using NLog;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
  /// <summary>
  /// The setup file path given to the constructor is the only input besides the project; its
  /// version resource and its folder both feed the install settings.
  /// </summary>
  class GTDesktopIntegrationInstallTask : GTGenericCreoTask
  {
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    private readonly string _setupFile;
    private string _installString;

    public GTDesktopIntegrationInstallTask(string setupFile)
    {
      _setupFile = setupFile;
    }

    public override void OnDo(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      Logger.Info("{0}", new string('-', 68));
      Logger.Info("Start Installing Creo");
      // Fallback license source, kept when the lookup below throws or returns an empty or locked
      // entry.
      var licenseValue = "7788@localhost";


      // Any exception from the database lookup is swallowed, so an unreachable database quietly
      // leaves the fallback in place.
      try
      {
        var db = new CreoApp.Database.GTCreoDatabase();
        var result = db.GetPtcLicServerById(prj.SysEnv.PTCDefaultLicServer);
        if (!result.CreoLicServer.IsEmpty() && !result.Locked)
        {
          licenseValue = result.CreoLicServer;
        }
      }
      catch
      {
        // ignored
      }



      var process = new Process();
      var versionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
      // If GetMainVersion returns 10, CREOPLATFORM and the main-version variable become "10" and
      // CREO_VERSION becomes "Creo 10.0"; CREO_CMF_DIR below uses the full product version
      // instead.
      var iCreoVersion = GTAbstractCreoStrategy.GetMainVersion(versionInfo.ProductVersion);
      process.StartInfo.EnvironmentVariables["LICENSEPATHFORM"] = "ServerAndPort";
      process.StartInfo.EnvironmentVariables["LICENSEPATH"] = licenseValue;
      process.StartInfo.EnvironmentVariables["PTC_DIR"] = prj.SysEnv.InstallTargetFolder;
      process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_DEFINITION_DIR"] = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definition", "standard") + "\\";
      process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_MAIN_VERSION"] = $"{iCreoVersion}";
      process.StartInfo.EnvironmentVariables["CREO_VERSION"] = $"Creo {iCreoVersion}.0";
      process.StartInfo.EnvironmentVariables["GARDENOR_CREO_INSTALL_VERSION"] = versionInfo.ProductVersion;
      process.StartInfo.EnvironmentVariables["CREO_DATECODE"] = "latest";
      process.StartInfo.EnvironmentVariables["PTC_INST_DIR"] = prj.SysEnv.InstallTargetFolder;
      process.StartInfo.EnvironmentVariables["CREOPLATFORM"] = iCreoVersion.ToString();
      process.StartInfo.EnvironmentVariables["CREO_SWR_DIR"] = new FileInfo(_setupFile).DirectoryName;
      process.StartInfo.EnvironmentVariables["CREO_CMF_DIR"] = GTFileUtil.PathCombine($"{prj.SysEnv.InstallTargetFolder}", "Creo " + versionInfo.ProductVersion, "Common Files");
      process.StartInfo.EnvironmentVariables["WDI_SWR_DIR"] = new FileInfo(_setupFile).DirectoryName;
      process.StartInfo.EnvironmentVariables["WDI_INST_DIR"] = new FileInfo(_setupFile).DirectoryName;
      // StartInfo.EnvironmentVariables is filled from the current process environment on first
      // access, so WINDIR can be read from it to locate the system PowerShell.
      process.StartInfo.FileName = GTFileUtil.PathCombine(process.StartInfo.EnvironmentVariables["WINDIR"], "System32", "WindowsPowerShell", "v1.0", "powershell.exe");
      var fileName = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "scripts", "gardenor_creo_install_desktop_integration.ps1");

      // The script runs only when its signature checks out; otherwise the task logs an error and
      // returns before starting any process or writing the finished log lines.
      if (!GTCryptor.CheckSignature(fileName))
      {
        Logger.Error("Invalid signature of {0}", fileName);
        return;
      }

      process.StartInfo.Arguments = "-NoProfile -ExecutionPolicy remotesigned -File \"" + fileName + "\" -Verb RunAs";


      if (!prj.SysEnv.AdminUserName.IsEmpty())
      {
        // The SecureString is disposed when this branch ends, after the process has exited.
        using var secureString = new SecureString();
        GTCryptor.SetInfos(process, secureString, prj.SysEnv.AdminUserName, prj.SysEnv.AdminPassword, prj.SysEnv.AdminPwdOrgId);

        process.StartInfo.RedirectStandardError = true;
        process.Start();
        // Standard error is read to its end before WaitForExit, because waiting first could block
        // once the pipe buffer fills. Only this branch redirects the stream, so output from the
        // other branch is not logged.
        var errorOutput = process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (!string.IsNullOrEmpty(errorOutput))
        {
          Logger.Error("{0}", errorOutput);
        }
      }
      else
      {
        // Without a configured admin user the script runs as the current user and no output is
        // captured.
        process.Start();
        process.WaitForExit();
      }

      Logger.Info("Finished Installing Creo");
      Logger.Info("");

    }

    public override void OnValidate(IGTBasicProject<GTCreoProjectDto, IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
      Logger.Info("{0}", new string('-', 68));
      Logger.Info("Start Validate installing Creo");
      var licenseValue = "7788@localhost";
      

      try
      {
        var db = new CreoApp.Database.GTCreoDatabase();
        var result = db.GetPtcLicServerById(prj.SysEnv.PTCDefaultLicServer);
        if (!result.CreoLicServer.IsEmpty() && !result.Locked)
        {
          licenseValue = result.CreoLicServer;
        }
      }
      catch
      {
        // ignored
      }

      
      var versionInfo = FileVersionInfo.GetVersionInfo(_setupFile);
      var creoVersion = GTAbstractCreoStrategy.GetMainVersion(versionInfo.ProductVersion);

      // For an upgrade the argument string gets "-upgrade"; otherwise an empty string goes in,
      // leaving two spaces after "-progressbar".
      var type = prj.Prj.InstallType == CreoApp.Install.Enum.GTCreoInstallType.Upgrade ? "-upgrade" : "";
      // The -xmlall path is definition\<XmlFiles>\Creo<main version>, for example ending in
      // \Creo10 when the main version is 10, and -licensesource takes the resolved license string.
      // The view-model assignments below cast prj, so it must be a GTCreoProject.
      _installString = $"-progressbar {type} -xmlall \"{(GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definition", prj.SysEnv.XmlFiles, $"Creo{creoVersion}"))}\" -destination \"{prj.SysEnv.InstallTargetFolder}\" -licensesource {licenseValue}";

      ((GTCreoProject) prj).Model.AppViewModel.InstallString = _installString;
      ((GTCreoProject) prj).Model.AppViewModel.Setup = _setupFile;
      ((GTCreoProject) prj).Model.AppViewModel.InstallTargetFolder = prj.SysEnv.InstallTargetFolder;
      ((GTCreoProject) prj).Model.AppViewModel.Definitions = GTFileUtil.PathCombine(GTAppUtil.GetInstallFolder("parametric"), "definition", prj.SysEnv.XmlFiles, $"Creo{creoVersion}");
      ((GTCreoProject) prj).Model.AppViewModel.CreoVersion = $"Creo {creoVersion}.0";

      ((GTCreoProject) prj).Model.AppViewModel.NewVersion = versionInfo.ProductVersion;

      Logger.Info("Finished Validate installing Creo");
    }
  }
}
