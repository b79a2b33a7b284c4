/*
 * Decides where the Creo config.pro goes and produces it. OnValidate picks the target path, clears
 * the paged selectable config list, runs the search and analysis, and logs each step to the
 * project log. OnBeforeDo creates the target folder and collects exclude files, and OnDo searches
 * the project's parametric folder and writes the file. In this class TargetConfigFile is assigned
 * during OnValidate and read by OnBeforeDo and OnDo. File selection is delegated to the base
 * appender through the two predicates passed to its constructor.
 */
using System;
using System.IO;
using CreoApp.DApp.Creo;
using JetBrains.Annotations;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.ConfigTasks;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.Extensions;
using GARDENOR.Shared.Logging;
using PostSharp.Patterns.Diagnostics;
using Shared.DApp.Generic;
using Shared.DApp;
using Shared.Util;
using static Api.Enums.SUT.GTConfigFileLocation;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
[Log(AttributeExclude = true)]
internal class GTCreoConfigAppenderTask : GTAbstractConfigAppender
{
    public GTCreoConfigAppenderTask()
        : base(SearchFunction, SearchTagFunction)
    {
    }

    /// <summary>
    /// Matches files through the base type's typed search, with "pro" as the file type and the
    /// given tag list.
    /// </summary>
    private static bool SearchFunction(string x, GTTagList tagList)
    {
        return TypedSearchFunction(x, tagList, "pro");
    }

    /// <summary>
    /// Takes the name after the last backslash, or the whole string when there is none since
    /// LastIndexOf returns -1. It must start with "config_" while the full path ends with ".pro",
    /// both compared case-sensitively. Example: "C:\cfg\config_std.pro" matches,
    /// "C:\cfg\config.pro" does not.
    /// </summary>
    private static bool SearchTagFunction(string x)
    {
        return x[(x.LastIndexOf("\\", StringComparison.Ordinal) + 1)..]
            .StartsWith("config_") && x.EndsWith(".pro");
    }

    public override void OnBeforeDo(IGTBasicProject<GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
        string targetDir = Path.GetDirectoryName(TargetConfigFile);
        // The folder is created only when copying is enabled. GetDirectoryName yields null for a
        // root path, and then nothing is created.
        if (prj.SysEnv.CopyConfigPro == global::Shared.Enums.SUT.GTYesNo.Yes && !GTFileUtil.DirectoryExists(targetDir))
        {
            if (targetDir != null)
            {
                Directory.CreateDirectory(targetDir);
            }
        }

        SearchExcludeFiles(prj);
    }

    public override void OnDo(IGTBasicProject<GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
        Logger.Info("{0}", new string('-', 68));
        Logger.Info("Start creating config.pro");
        string projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");

        // Searching runs on every call, even when copying is disabled or the target already
        // exists.
        SearchConfigFiles((GTCreoProject)prj, projectFolder);

        prj.SendProgressDetail("Creating config");

        if (prj.SysEnv.CopyConfigPro == global::Shared.Enums.SUT.GTYesNo.Yes)
        {
            Logger.Info("Copy config.pro enabled");
            // An existing config.pro at the target is never overwritten; only a missing one is
            // written.
            if (!File.Exists(TargetConfigFile))
            {
                Logger.Info("Writing config.pro");
                WriteConfigFile(prj, app, true);
            }
            else
            {
                Logger.Info("Skip copy config.pro to {0}, found already a config.pro {1}", Path.GetDirectoryName(TargetConfigFile), TargetConfigFile);
            }
        }
        else
        {
            Logger.Info("Copy config.pro disabled");
        }

        
        Logger.Info("Finished creating config.pro");
        Logger.Info("");
    }

    public override void OnValidate(IGTBasicProject<GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app)
    {
        GTLogStringBuilder messages = new();
        messages.AppendLine("**********");
        messages.AppendLine("\tStart calculate config.pro");
        try
        {
            if (prj.SysEnv.UseAltPath == global::Shared.Enums.SUT.GTYesNo.Yes && !prj.SysEnv.AltPath.IsEmpty())
            {
                if (app.AppDefinition.IsLowerThan("9.0.1.0"))
                {
                    messages.AppendLine("\tAlternative path is not supported in this Creo version. Fallback to last selected target directory.");
                    GetTargetConfigDir(prj, app, messages);
                }
                else
                {
                    messages.AppendLine("\tTarget of config.pro: Alternative path");
                    TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.SysEnv.AltPath, "config.pro"));
                }
            }
            else
            {
                GetTargetConfigDir(prj, app, messages);
            }

            var projectFolder = GTAppUtil.GetProjectFolder(prj.Prj.TxtApplprojectdir, "parametric");
            messages.AppendLine($"\t\tLocation {TargetConfigFile}");
            // Each page of previously found selectable config files is cleared before the new
            // analysis fills them; null pages are skipped.
            var list = ((GTCreoProject)prj).Model.SelectableConfigProsPaged;
            if (list != null)
            {
                foreach (var item in list)
                {
                    item?.Clear();
                }
            }
            SearchAndAnalyze(prj, app, messages, projectFolder, true);
        }
        catch (Exception ex)
        {
            // Any failure is logged and rethrown as validation error ERR-3, carrying only the
            // original message text.
            Logger.Error(ex);
            throw new GTValidationException("ERR-3", $"Error during config file handling {ex.Message}", GTErrorObject.GTSeverity.Error);
        }
        finally
        {
            messages.AppendLine("\tFinished calculate config.pro");
            messages.AppendLine("**********");
            // Because this runs in finally, the collected messages reach the project log whether
            // validation succeeded or failed.
            GTProjectLogger.GetInstance().AddMessage(prj.Prj.IntProjectId, GTProjectType.Creo, messages.ToString());
        }
    }

    /// <summary>
    /// Maps the configured location to a config.pro path: the user home, the application's text
    /// folder, or otherwise the start folder. The start folder falls back to the process's current
    /// directory when the project has none. Each path passes through app.ResolveSetting.
    /// </summary>
    private void GetTargetConfigDir(IGTBasicProject<GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoLicenseContext> prj, GTCreoApp app, GTLogStringBuilder logMessages)
    {
        if (prj.SysEnv.ConfigFileLocation == HomeFolder)
        {
            logMessages.AppendLine("\tTarget of config.pro: Userhome");
            TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(GTAppUtil.GetUserHome(), "config.pro"));
        }
        else if (prj.SysEnv.ConfigFileLocation == Txt)
        {
            logMessages.AppendLine("\tTarget of config.pro: Creo Text");
            TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(app.AppDefinition.GetTextDir(), "config.pro"));
        }
        else
        {
            logMessages.AppendLine("\tTarget of config.pro: Start folder");
            TargetConfigFile = app.ResolveSetting(GTFileUtil.PathCombine(prj.Prj.TxtProeUserDir.IsEmpty() ? Environment.CurrentDirectory : prj.Prj.TxtProeUserDir, "config.pro"));
        }
    }
}
