/*
 * Produces config.sup for a Creo project in three phases that share state on this instance.
 * OnValidate must run first: it sets _isEnabled from the CopyConfigSup setting, picks
 * TargetConfigFile, checks write access and runs SearchAndAnalyze. It sends its log text to the
 * project logger whether it succeeds or fails. OnBeforeDo collects excluded files, and OnDo
 * searches config files in the project's "parametric" folder and writes the target. Both return
 * immediately while _isEnabled is false. The base class is given SearchFunction and
 * SearchTagFunction to choose which .sup files qualify.
 */
using System;
using System.IO;
using CreoApp.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.ConfigTasks;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Logging;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

internal class GTCreoConfigSupAppenderTask : GTAbstractConfigAppender {
    /// <summary>
    /// Defaults to false and is set only in OnValidate. Without a prior OnValidate, OnBeforeDo and
    /// OnDo do nothing.
    /// </summary>
    private bool _isEnabled;

    public GTCreoConfigSupAppenderTask() : base(SearchFunction, SearchTagFunction) {
    }

    public override void OnBeforeDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        if (!this._isEnabled) {
            return;
        }

        this.SearchExcludeFiles(prj);
    }

    public override void OnDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        if (!this._isEnabled) {
            return;
        }

        Logger.Info("{0}", new string('-',68));
        Logger.Info("Start creating config.sup");

        string projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
        // The cast throws InvalidCastException if prj is not a GTCreoProject.
        this.SearchConfigFiles((GTCreoProject)prj, projectFolder);
        prj.SendProgressDetail("Creating config");
        if (prj.SysEnv.CopyConfigSup == GTYesNo.Yes) {
            Logger.Info("Copy config.sup enabled");
            // An existing config.sup at the target is never overwritten; the write is skipped and
            // the skip is logged.
            if (!File.Exists(this.TargetConfigFile)) {
                Logger.Info("Writing config.sup");
                this.WriteConfigFile(prj, app, false);
            }
            else {
                Logger.Info("Skip copy config.sup to {0}, found already a config.sup {1}",
                    Path.GetDirectoryName(TargetConfigFile), TargetConfigFile);

            }
        }
        else {
            Logger.Info("Copy config.sup disabled");
        }

        Logger.Info("Finished creating config.sup");
        Logger.Info("");
    }

    public override void OnValidate(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        var logMessages = new GTLogStringBuilder();
        logMessages.AppendLine("**********");
        logMessages.AppendLine("\tStart calculate config.sup");
        // Enablement is fixed here for the later phases, before any file checks run.
        this._isEnabled = prj.SysEnv.CopyConfigSup == GTYesNo.Yes;
        try {
            if (!this._isEnabled) {
                logMessages.AppendLine("Copy config.sup disabled");
                // Returning inside try still runs the finally block, so the "disabled" log is
                // still delivered.
                return;
            }

            logMessages.AppendLine("Copy config.sup enabled");
            this.SetTargetConfigFile(prj, app, logMessages);
            // This exception is raised inside the try, so the catch below rewraps it as ERR-3 and
            // puts this text into its message.
            if (!GTFileUtil.HasWriteAccessToFolder(Path.GetDirectoryName(TargetConfigFile), logMessages, ""))
                throw new GTValidationException(@"ERR-4", $"Insufficient rights for file {Path.GetDirectoryName(TargetConfigFile)}", GTErrorObject.GTSeverity.Error);
            logMessages.AppendLine($"\t{Path.GetDirectoryName(TargetConfigFile)} has rwx");
            string projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
            logMessages.AppendLine($"\t\tLocation {this.TargetConfigFile}");
            this.SearchAndAnalyze(prj, app, logMessages, projectFolder, false);
        }
        catch (Exception ex) {
            Logger.Error(ex);
            throw new GTValidationException(@"ERR-3", $"Error during config file handling {ex.Message}", GTErrorObject.GTSeverity.Error);
        }
        finally {
            logMessages.AppendLine("\tFinished calculate config.sup");
            logMessages.AppendLine("**********");
            // Runs on success, early return and failure, so the project log always gets this
            // block.
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, logMessages);
        }
    }

    /// <summary>
    /// Delegates to the base filter with the "sup" extension type.
    /// </summary>
    private static bool SearchFunction(string x, GTTagList tagList) => TypedSearchFunction(x, tagList, "sup");

    /// <summary>
    /// Takes the text after the last backslash and requires it to start with "config_" and end with
    /// ".sup". For "C:\a\config_x.sup" the name is "config_x.sup", which matches. A path with no
    /// backslash gives LastIndexOf -1, so the whole string is tested.
    /// </summary>
    private static bool SearchTagFunction(string x) => x.Substring(x.LastIndexOf(@"\", StringComparison.Ordinal) + 1).StartsWith("config_")
                                                       && x.EndsWith(@".sup");

    /// <summary>
    /// The alternative path is used only when UseAltPath is Yes, AltPath is non-empty and the Creo
    /// version is not below 9.0.1.0. Otherwise the target is config.sup in the Creo text directory.
    /// Only the alternative-path target passes through ResolveSetting.
    /// </summary>
    private void SetTargetConfigFile(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app,
        GTLogStringBuilder logMessages) {
        if (prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty()) {
            if (app.AppDefinition.IsLowerThan(@"9.0.1.0")) {
                logMessages.AppendLine("\tAlternative path is not supported in this Creo version. Fallback to Creo text directory.");
                logMessages.AppendLine("\tTarget of config.sup: Creo Text");
                this.TargetConfigFile = GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "config.sup");
                return;
            }
            logMessages.AppendLine("\tTarget of config.sup: Alternative path");
            this.TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "config.sup"));
            return;
        }
        logMessages.AppendLine("\tTarget of config.sup: Creo Text");
        this.TargetConfigFile = GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "config.sup");
    }
}
