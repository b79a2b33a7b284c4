/*
 * Copies Inventor Content Center data from a per-version data folder into a target Content Center
 * location. OnValidate must run first: it picks the target (the project's ContentCenterDir, or the
 * ProgramData default) and sets _isDefaultLocation, logging the choice to the project logger.
 * OnBeforeDo and OnDo both read that state. OnBeforeDo creates the target folder, and OnDo
 * resolves the source folder from DataDir and the version name. OnDo then either mirrors the whole
 * source tree into ProgramData or copies only .idcl library files flat into the custom folder,
 * skipping names that start with '_'.
 */
using System;
using System.IO;
using Database.Model.Templates.System;
using GARDENOR.Core.DApp;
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

public class GTInvContentCenterTask : GTGenericInventorTask
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// Root for the default target: the common application data folder plus "Autodesk".
    /// </summary>
    private static readonly string AdskProgramData =
        GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk");

    /// <summary>
    /// Set by OnValidate; true when the project names no ContentCenterDir, and OnDo uses it to
    /// choose between copying the whole tree and copying only library files.
    /// </summary>
    private bool _isDefaultLocation;

    /// <summary>
    /// Null until OnValidate assigns it, so OnBeforeDo and CopyContentCenterLibs depend on
    /// validation having run first.
    /// </summary>
    private string _targetContentCenterDir = null!;

    public override void OnBeforeDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
        GTInventorApp app)
    {
        if (prj.SysEnv.CopyContentCenterLibs == GTYesNo.Yes && !GTFileUtil.DirectoryExists(_targetContentCenterDir))
        {
            Directory.CreateDirectory(_targetContentCenterDir);
        }
    }

    public override void OnDo(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
        GTInventorApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start copying Content Center data");
        // This return comes before the try, so the closing "Finished" lines are not logged when
        // copying is disabled.
        if (prj.SysEnv.CopyContentCenterLibs != GTYesNo.Yes)
        {
            Logger.Info("Copy Content Center data disabled.");
            return;
        }

        try
        {
            Logger.Info("Copy Content Center data enabled.");

            // A DataDir that resolves to a rooted path is used resolved; an empty or relative one
            // is combined under the app's inventor data folder.
            var basePath = !prj.Prj.DataDir.IsEmpty() && Path.IsPathRooted(app.ResolveSetting(prj.Prj.DataDir))
                ? app.ResolveSetting(prj.Prj.DataDir)
                : GTFileUtil.PathCombine(GTAppUtil.GetDataFolder("inventor"), prj.Prj.DataDir ?? "");

            // The version's display name is the folder name used both under the source base path
            // and under AdskProgramData.
            var versionDir = prj.Prj.Version.GetDisplayNameAttribute();
            var userProfileLocation = GTFileUtil.PathCombine(basePath, versionDir);

            // A missing source folder ends the step quietly, without an error.
            if (!GTFileUtil.DirectoryExists(userProfileLocation))
            {
                Logger.Info("Folder {0} does not exist. Skip copying Content Center data.", userProfileLocation);
                return;
            }

            // Default target: everything under the source version folder is mirrored into
            // ProgramData\Autodesk\<version>. Custom target: only .idcl files go straight into
            // _targetContentCenterDir.
            if (_isDefaultLocation)
            {
                var targetPath = GTFileUtil.PathCombine(AdskProgramData, versionDir);

                CopyContentCenterDir(userProfileLocation, targetPath);
            }
            else
            {
                CopyContentCenterLibs(userProfileLocation);
            }
        }
        finally
        {
            Logger.Info("Finished copying Content Center data");
            Logger.Info("");
        }
    }

    public override void OnValidate(IGTBasicProject<IGTInvProject, IGTInvSystemEnvs, GTInventorLicenseContext> prj,
        GTInventorApp app)
    {
        var log = new GTLogStringBuilder();

        log.AppendLine("**********");
        log.AppendLine("\tStart calculate Inventor Content Center files");

        try
        {
            _targetContentCenterDir = prj.Prj.ContentCenterDir;

            // Example: with no ContentCenterDir, the target becomes
            // <CommonApplicationData>\Autodesk\<version display name>\Content Center\Libraries.
            if (_targetContentCenterDir.IsEmpty())
            {
                _targetContentCenterDir = GTFileUtil.PathCombine(AdskProgramData, prj.Prj.Version.GetDisplayNameAttribute(), "Content Center", "Libraries");
                _isDefaultLocation = true;
                log.AppendLine("\tTarget of Inventor Content Center libraries: ProgramData");
            }
            else
            {
                _isDefaultLocation = false;
                log.AppendLine("\tTarget of Inventor Content Center libraries: Custom");
            }

            log.AppendLine($"\t\tLocation {_targetContentCenterDir}");
        }
        catch (Exception e)
        {
            Logger.Error(e);
            // Any failure is rethrown as a validation error with code ERR-3; the finally block
            // still hands the partial log to the project logger.
            throw new GTValidationException("ERR-3", "Error during Content Center file handling " + e.Message);
        }
        finally
        {
            log.AppendLine("\tFinished calculate Inventor Content Center files");
            log.AppendLine("**********");

            GTProjectLogger.GetInstance().AddMessage(prj.Prj.ProjectId, GTProjectType.Inventor, log);
        }
    }

    /// <summary>
    /// Creates every source subdirectory under target before copying, so empty folders are
    /// reproduced too. Each target path is formed by replacing the source string inside the full
    /// path with target. Files whose names begin with '_' are left out.
    /// </summary>
    private static void CopyContentCenterDir(string source, string target)
    {
        Directory.CreateDirectory(target);

        foreach (var directoryPath in Directory.EnumerateDirectories(source, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(directoryPath.Replace(source, target));
        }

        foreach (var filePath in Directory.EnumerateFiles(source, "*.*", SearchOption.AllDirectories))
        {
            var fileName = Path.GetFileName(filePath);

            if (fileName.StartsWith('_'))
            {
                continue;
            }

            GTFileUtil.Copy(filePath, filePath.Replace(source, target));
        }
    }

    /// <summary>
    /// Flattens the tree: .idcl files from any subfolder all land directly in
    /// _targetContentCenterDir, so two files with the same name map to the same target path.
    /// </summary>
    private void CopyContentCenterLibs(string source)
    {
        foreach (var filePath in Directory.EnumerateFiles(source, "*.idcl", SearchOption.AllDirectories))
        {
            var fileName = Path.GetFileName(filePath);

            if (fileName.StartsWith('_'))
            {
                continue;
            }

            var targetPath = GTFileUtil.PathCombine(_targetContentCenterDir, fileName);
            GTFileUtil.Copy(filePath, targetPath);
        }
    }
}
