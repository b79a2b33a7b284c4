/*
 * Places a config.val file into the Creo working directory. OnDo runs two independent steps, each
 * switched on by its own yes/no system setting: it deletes any existing config.val at the
 * destination, then copies in the file found by GetConfigVal. GetConfigVal walks a fixed list of
 * candidate folders and returns the first hit. Each folder is checked by SearchForConfigVal, which
 * returns a full path or an empty string. Delete and copy failures are logged and swallowed, so
 * OnDo does not throw for file errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Api.Enums.SUT;
using CreoApp.DApp.Creo;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

internal class GTConfigValTask : GTGenericCreoTask {
    private const string ConfigVal = "config.val";
    /// <summary>
    /// The {0} placeholder receives the full path of the file that was found.
    /// </summary>
    private const string FoundConfigVal = "Found config.val in {0}";

    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    private bool _disposed;

    /// <summary>
    /// Search order is the current user folder, then the project folder, then the unit folders,
    /// then the standard folder. The user and unit folders are checked only when units are in use.
    /// The first non-empty result wins, and an empty string means nothing was found.
    /// </summary>
    public string GetConfigVal(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj) {
        string configVal;
        if (Globals.UseUnits()) {
            configVal = SearchForConfigVal(GTAppUtil.GetCurrentUserFolder("parametric"), prj.Prj.TbxSearchMode);
            if (!configVal.IsEmpty()) {
                return configVal;
            }
        }

        configVal = SearchForConfigVal(GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric"), prj.Prj.TbxSearchMode);
        if (!configVal.IsEmpty()) {
            return configVal;
        }

        if (Globals.UseUnits()) {
            // The unit folder list is reversed, so the last folder returned by
            // GetCurrentUnitFolders is searched first.
            List<string> folders = GTAppUtil.GetCurrentUnitFolders("parametric").Reverse().ToList();
            foreach(string currentFolder in folders) {
                configVal = SearchForConfigVal(currentFolder, prj.Prj.TbxSearchMode);
                if (!configVal.IsEmpty()) {
                    return configVal;
                }
            }
        }

        // The standard folder is the last candidate, and its result is returned even when it is
        // empty.
        configVal = SearchForConfigVal(GTAppUtil.GetStandardFolder("parametric"), prj.Prj.TbxSearchMode);
        return configVal;
    }

    public override void OnDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start creating config.val");
        string destination = GTFileUtil.PathCombine(app.WorkingDir, ConfigVal);
        // Deletion runs before copying. File.Copy below is called without the overwrite flag, so
        // it throws if a config.val is still at the destination.
        if (prj.SysEnv.DeleteConfVal != GTYesNo.Yes) {
            Logger.Info("Delete config.val disabled");
        }
        else {
            DeleteConfigVal(destination);
        }

        if (prj.SysEnv.CopyConfVal != GTYesNo.Yes) {
            Logger.Info("Copy config.val disabled");
        }
        else {
            CopyConfigVal(prj, app, destination);
        }

        Logger.Info("Finished creating config.val");
        Logger.Info("");
    }

    private void CopyConfigVal(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app,
        string destination) {
        Logger.Info("Start copy config.val");
        string configValSource = GetConfigVal(prj);

        // An empty source means every folder missed; nothing is copied and the step ends without
        // error.
        if (configValSource.IsEmpty()) {
            Logger.Info("Found no config.val");
            return;
        }

        Logger.Info("Copy {0} to {1}", ConfigVal, app.WorkingDir);
        try {
            File.Copy(configValSource, destination);
        }
        catch (Exception ex) {
            Logger.Info("Error copying config.val {0}", ex.Message);
            Logger.Debug(ex);
        }
    }

    /// <summary>
    /// Returns silently when no file exists at the destination, without logging the start or finish
    /// messages.
    /// </summary>
    private static void DeleteConfigVal(string destination) {
        if (!File.Exists(destination)) {
            return;
        }

        Logger.Info("Start deleting config.val");
        try {
            File.Delete(destination);
        }
        catch (Exception ex) {
            Logger.Info("Error deleting config.val {0}", ex.Message);
            Logger.Debug(ex);
        }

        Logger.Info("Finished deleting config.val");
    }

    /// <summary>
    /// With search mode Yes, folder F is checked first at F\PDM\config.val and then in the
    /// "parametric" project folder derived from F. Any other mode checks only the second location.
    /// </summary>
    private static string? SearchForConfigVal(string? folder, GTTbxSearchMode tbxSearchMode) {
        string path;
        if (tbxSearchMode == GTTbxSearchMode.Yes) {
            path = GTFileUtil.PathCombine(folder, "PDM", ConfigVal);
            if (File.Exists(path)) {
                Logger.Info(FoundConfigVal, path);
                return path;
            }
        }

        path = GTFileUtil.PathCombine(GTAppUtil.GetProjectFolder(folder, "parametric"), ConfigVal);
        if (File.Exists(path)) {
            Logger.Info(FoundConfigVal, path);
            return path;
        }

        // Returns string.Empty rather than null, which the IsEmpty checks in GetConfigVal rely on.
        return string.Empty;
    }
}
