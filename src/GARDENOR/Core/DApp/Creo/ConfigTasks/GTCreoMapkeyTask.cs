using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Api.Enums.SUT;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.Logging;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.Util;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

internal class GTCreoMapkeyTask : GTGenericCreoTask {
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());

    /// <summary>
    /// Set in OnValidate to the text directory or the alternative path; stays null when validation
    /// skips.
    /// </summary>
    private string? _targetAdminMapkeyFile;
    /// <summary>
    /// Set in OnValidate under PtcWfRoot\.Settings and used only for the Start and HomeFolder
    /// locations.
    /// </summary>
    private string? _targetUserMapkeyFile;

    public override void OnDo(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start creating mapkeys.pro");
        prj.SendProgressDetail("Creating mapkeys.pro");
        var toWriteAdmMapkeys = new Dictionary<string, List<string>>();
        var mapkeySup = app.GetMapkeysSup();
        switch (prj.SysEnv.ExtractMapkeysPro)
        {
            case GTExtractMapkeysPro.Yes:
            // YesAll extracts from config.pro even when config.sup already
            // supplied mapkeys; only Yes gives way to them.
            case GTExtractMapkeysPro.YesAll:
                Logger.Info("Extract mapkeys from config.pro enabled");
                // With Yes, any config.sup mapkeys, when their extraction is also on, suppress
                // extraction from config.pro.
                if (prj.SysEnv.ExtractMapkeysPro == GTExtractMapkeysPro.Yes &&
                    prj.SysEnv.ExtractMapkeysSup == global::Shared.Enums.SUT.GTYesNo.Yes &&
                    mapkeySup.Count > 0)
                {
                    Logger.Info("Skip extracting mapkeys from config.pro, found already mapkeys in config.sup.");
                }
                else
                {
                    this.DoExtractMapkeysPro(prj, app, toWriteAdmMapkeys);
                }
                break;
            case GTExtractMapkeysPro.No:
            default:
                Logger.Info("Extract mapkeys from config.pro disabled");
                break;
        }
        if (prj.SysEnv.ExtractMapkeysSup == global::Shared.Enums.SUT.GTYesNo.Yes)
        {
            Logger.Info("Extract mapkeys from config.sup enabled");
            foreach (var keyValuePair in mapkeySup)
            {
                // Dictionary.Add throws ArgumentException if config.pro already contributed the
                // same key, and OnDo does not catch it.
                toWriteAdmMapkeys.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }
        else
        {
            Logger.Info("Extract mapkeys from config.sup disabled");
        }
        // Nothing is written when no mapkeys were collected.
        if (toWriteAdmMapkeys.Count > 0)
        {
            // File.Exists returns false for a null path, so an unset target reaches
            // WriteMapkeyFile, which then logs "Path not valid".
            if (!File.Exists(this._targetAdminMapkeyFile))
            {
                Logger.Info("Writing admin mapkeys.pro");
                this.WriteMapkeyFile(this._targetAdminMapkeyFile, toWriteAdmMapkeys);
            }
            else
            {
                Logger.Info("Skip writing mapkeys.pro to {0}, found already a mapkeys.pro {1}",
                    Path.GetDirectoryName(this._targetAdminMapkeyFile), this._targetAdminMapkeyFile);
            }
        }
        Logger.Info("Finished creating mapkeys.pro");
        Logger.Info("");
    }

    public override void OnValidate(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app) {
        var logMessages = new GTLogStringBuilder();
        logMessages.AppendLine("**********");
        // This return is outside the try, so the finally block does not run and nothing from this
        // builder reaches the project logger.
        if (!app.AppDefinition.IsHigherThan(@"11.0.0.0"))
        {
            logMessages.AppendLine("\tSkip calculate mapkeys.pro");
            return;
        }
        logMessages.AppendLine("\tStart calculate mapkeys.pro");
        try {
            this._targetAdminMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "mapkeys.pro"));
            this._targetUserMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.Prj.PtcWfRoot, ".Settings", "mapkeys.pro"));

            // The alternative path replaces only the admin target; the user target stays in
            // .Settings.
            if (prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty() &&
                app.AppDefinition.IsHigherThan(@"9.0.2.0")) {
                this._targetAdminMapkeyFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "mapkeys.pro"));
            }

            logMessages.AppendLine($"\t\tLocation admin mapkeys {this._targetAdminMapkeyFile}");
            logMessages.AppendLine($"\t\tLocation user mapkeys {this._targetUserMapkeyFile}");
        }
        catch (Exception ex) {
            Logger.Error(ex);
            throw new GTValidationException(@"ERR-3", $"Error during mapkey handling {ex.Message}", GTErrorObject.GTSeverity.Error);
        }
        finally {
            logMessages.AppendLine("\tFinished calculate mapkeys.pro");
            logMessages.AppendLine("**********");
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, logMessages);
        }
    }

    private void DoExtractMapkeysPro(IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj, GTCreoApp app,
        Dictionary<string, List<string>> adminMapKeys) {
        var proMapKeys = app.GetMapkeysPro();
        // && binds tighter than ||, so the admin branch applies for the Txt location, or when
        // UseAltPath is Yes with a non-empty AltPath.
        if (prj.SysEnv.ConfigFileLocation == GTConfigFileLocation.Txt || prj.SysEnv.UseAltPath == GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty()) {
            foreach (KeyValuePair<string, List<string>> kvpair in proMapKeys) {
                adminMapKeys.Add(kvpair.Key, kvpair.Value);
            }
        }
        else {
            // Outside the admin branch, only Start and HomeFolder write a user file; any other location
            // drops the config.pro mapkeys.
            switch (prj.SysEnv.ConfigFileLocation) {
                case GTConfigFileLocation.Start:
                case GTConfigFileLocation.HomeFolder:
                    // An existing user mapkeys.pro is left untouched.
                    if (!File.Exists(this._targetUserMapkeyFile)) {
                        Logger.Info("Writing user mapkeys.pro");
                        this.WriteMapkeyFile(this._targetUserMapkeyFile, proMapKeys);
                        break;
                    }
                    Logger.Info("Skip writing mapkeys.pro to {0}, found already a mapkeys.pro {1}",
                        Path.GetDirectoryName(this._targetUserMapkeyFile), this._targetUserMapkeyFile);
                    break;
            }
        }
    }

    /// <summary>
    /// Append mode creates the file if needed and adds to the end of an existing file. Each
    /// non-empty group gets a "!---- key ----" header, its lines and a blank line, and one more
    /// blank line closes the output. Errors are logged, not rethrown.
    /// </summary>
    private void WriteMapkeyFile(string? targetFile, Dictionary<string, List<string>>? mapkeys) {
        if (targetFile == null) {
            Logger.Info("Path not valid");
            return;
        }
        try {
            using var stream = new FileStream(targetFile, FileMode.Append, FileAccess.Write, FileShare.None, 4096, true);
            using var s = new StreamWriter(stream, new UTF8Encoding(true)) {
                AutoFlush = true
            };
            // When the path is valid but mapkeys is null, returning here leaves the file created
            // but empty.
            if (mapkeys == null) {
                return;
            }
            foreach (KeyValuePair<string, List<string>> mapkeyList in mapkeys) {
                // Groups without lines are skipped entirely, header included.
                if (mapkeyList.Value.Count == 0) {
                    continue;
                }
                Logger.Info("Writing mapkeys of {0} to {1}", mapkeyList.Key, targetFile);
                s.WriteLine(string.Concat("!--------------- ", mapkeyList.Key, " ---------------"));
                foreach (string item in mapkeyList.Value) {
                    s.WriteLine(item);
                }

                s.WriteLine();
            }

            s.WriteLine();
        }
        catch (Exception x) {
            Logger.Error(x);
        }
    }
}
