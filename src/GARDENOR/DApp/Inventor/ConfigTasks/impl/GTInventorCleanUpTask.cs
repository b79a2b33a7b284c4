/*
 * Clears Inventor configuration files and folders before a start, according to the project's
 * system settings. OnValidate must run first: it works out the options XML, the customization XML,
 * the project file folder and the Content Center folder, and creates the two folders if they are
 * missing. It also checks write access for whatever is due for deletion and stores the paths in
 * fields. OnBeforeDo then deletes each item whose delete flag is Yes, and OnDo only logs and
 * reports progress.
 */
using System.IO;
using System.Text.RegularExpressions;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Core.DApp.Inventor;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.Inventor;
using GARDENOR.Shared.Logging;
using NLog;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.DApp.Inventor.ConfigTasks.impl;

public class GTInventorCleanUpTask : GTGenericInventorTask
{
    private const string Err4 = "ERR-4";
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// These four paths are set only in OnValidate and read by the delete methods.
    /// </summary>
    private string _applOptionsXml;
    private string _contentCenterDir;
    private string _invCustomXml;
    private string _prjFileLocation;

    public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start clean up");


        if (prj.SysEnv.DelApplConfig == GTYesNo.Yes)
            DoDeleteXmlFile(_applOptionsXml);
        else
            Logger.Info("Skip deleting UserApplicationOptions.xml");


        if (prj.SysEnv.DelCustomFile == GTYesNo.Yes)
            DoDeleteXmlFile(_invCustomXml);
        else
            Logger.Info("Skip deleting InventorCustomization.xml");


        if (prj.SysEnv.DelPrjFile == GTYesNo.Yes)
            DoDeletePrjFiles();
        else
            Logger.Info("Skip deleting project files (*.ipj)");


        // Besides the flag, the folder must exist, since enumerating a missing folder would throw.
        if (prj.SysEnv.DelContentCenterLibs == GTYesNo.Yes && GTFileUtil.DirectoryExists(_contentCenterDir))
            DoDeleteContentCenterLibs();
        else
            Logger.Info("Skip deleting Content Center libraries");

        Logger.Info("Finished clean up");
        Logger.Info("");
    }

    public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        try
        {
            Logger.Info("{0}", new string('-', 68));
            prj.SendProgressDetail("Copy UserApplicationOptions.xml");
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

    public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj, GTInventorApp app)
    {
        var sb = new GTLogStringBuilder(); sb.AppendLine("**********"); sb.AppendLine("\tStart calculate inventor files");
        try
        {
            // The roaming folder name depends on read-only mode: release R gives Inventor R or
            // Inventor Read-only Mode R.
            var version = prj.Prj.UseReadOnlyMode == GTYesNo.Yes ? "Inventor Read-only Mode " + app.GetRelease() : "Inventor " + app.GetRelease();
            var roamingDir = GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk", version);

            var sysEnv = prj.SysEnv;
            // A Custom location uses the configured path; any other value falls back to the
            // roaming folder.
            _applOptionsXml = GTFileUtil.PathCombine(prj.SysEnv.ConfigLocation == App_Inventor.DApp.Inventor.Enums.GTInvConfigFileLocation.Custom
                ? prj.SysEnv.ConfigPath
                : roamingDir, "UserApplicationOptions.xml");
            ((GTInventorProject)prj).InvAppOptionsDestination = _applOptionsXml;

            _invCustomXml = GTFileUtil.PathCombine(prj.SysEnv.UiLocation == App_Inventor.DApp.Inventor.Enums.GTInvConfigFileLocation.Custom
                ? prj.SysEnv.UiPath
                : roamingDir, "InventorCustomization.xml");
            ((GTInventorProject)prj).InvCustomDestination = _invCustomXml;

            // An empty startup folder falls back to the common Inventor folder.
            _prjFileLocation = prj.Prj.StartupFolder.IsEmpty() ? app.AppDefinition.CommonInvFolder : prj.Prj.StartupFolder;
            if (!GTFileUtil.DirectoryExists(_prjFileLocation))
                Directory.CreateDirectory(_prjFileLocation);
  
            // Default Content Center folder under common application data, keyed by the display
            // name of the project's version.
            var defaultContentCenterLibsPath = GTFileUtil.PathCombine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Autodesk",
                prj.Prj.Version.GetDisplayNameAttribute(),
                "Content Center",
                "Libraries");

            _contentCenterDir = prj.Prj.ContentCenterDir.IsEmpty() ? defaultContentCenterLibsPath : prj.Prj.ContentCenterDir;

            if (!GTFileUtil.DirectoryExists(_contentCenterDir))
                Directory.CreateDirectory(_contentCenterDir);

            // Write access is checked only when the item is due for deletion and exists; a failure
            // throws ERR-4, and the finally block still writes the log.
            if (sysEnv.DelApplConfig == GTYesNo.Yes && File.Exists(_applOptionsXml) && !GTFileUtil.HasWriteAccessToFile(_applOptionsXml, sb))
                throw new GTValidationException(Err4, "Insufficient rights for file " + _applOptionsXml, GTErrorObject.GTSeverity.Error);

            sb.AppendLine("\t" + _applOptionsXml + " has rwx");


            if (sysEnv.DelCustomFile == GTYesNo.Yes && File.Exists(_invCustomXml) && !GTFileUtil.HasWriteAccessToFile(_invCustomXml, sb))
                throw new GTValidationException(Err4, "Insufficient rights for file " + _invCustomXml, GTErrorObject.GTSeverity.Error);

            sb.AppendLine("\t" + _invCustomXml + " has rwx");

            if (sysEnv.DelPrjFile == GTYesNo.Yes && Directory.Exists(_prjFileLocation) && !GTFileUtil.HasWriteAccessToFolder(_prjFileLocation, sb))
                throw new GTValidationException(Err4, "Insufficient rights for folder " + _prjFileLocation, GTErrorObject.GTSeverity.Error);

            sb.AppendLine("\t" + _prjFileLocation + " has rwx");

            if (sysEnv.DelContentCenterLibs == GTYesNo.Yes && Directory.Exists(_contentCenterDir) && !GTFileUtil.HasWriteAccessToFolder(_contentCenterDir, sb))
                throw new GTValidationException(Err4, "Insufficient rights for folder " + _contentCenterDir, GTErrorObject.GTSeverity.Error);

            sb.AppendLine("\t" + _contentCenterDir + " has rwx");

            sb.AppendLine("\tFinished calculate inventor files"); sb.AppendLine("**********");
        }
        finally
        {
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, sb);
        }
    }

    private void DoDeleteContentCenterLibs()
    {
        Logger.Info("Deleting Content Center libraries");

        // Deletes every .idcl file directly in the folder except My Library.idcl and names
        // starting with AI, four digits and _Inventor. For example, AI1234_Inventor_X.idcl is kept
        // while Custom.idcl is deleted. The match is case-sensitive, and subfolders are not
        // visited.
        var contentCenterRegex = new Regex("^AI\\d{4}_Inventor");

        foreach (var file in Directory.EnumerateFiles(_contentCenterDir, "*.idcl"))
        {
            var fileName = Path.GetFileName(file);

            if (!contentCenterRegex.IsMatch(fileName) && fileName != "My Library.idcl")
                GTFileUtil.Delete(file);
        }

    }

    private void DoDeletePrjFiles()
    {
        Logger.Info("Deleting project files (*.ipj)");
        // Every .ipj directly in this folder is removed; subfolders are not searched.
        foreach (var item in Directory.EnumerateFiles(_prjFileLocation, "*.ipj"))
            GTFileUtil.Delete(item);
    }

    private void DoDeleteXmlFile(string file)
    {
        Logger.Info("Deleting {0}", file);
        GTFileUtil.Delete(file);
    }
}
